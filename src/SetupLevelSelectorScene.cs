/*
 * Sets the menu cursor once when the scene starts, then removes its own object.
 */
using UnityEngine;

public class SetupLevelSelectorScene : MonoBehaviour
{
    void Start()
    {
        CursorManager.SetupMenuCursor();
        Destroy(gameObject);
    }
}

using UnityEngine;

// This object is associated with a secret signature of the game creator.
// It appears in the credits level, and it motivates the player to complete the game.
public class Credits : MonoBehaviour
{
    public LevelNodeStar levelDependency;
    public GameObject text;
    
    private void Start()
    {
        if (levelDependency.IsCompleted())
        {
            text.SetActive(true);
        }
        else
        {
            text.SetActive(false);
        }
    }
}

/*
 * Forces the Graphic to rebuild its mesh every frame, so mesh effects are recomputed.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetDirty : MonoBehaviour
{
    public Graphic m_graphic;

    void Reset()
    {
        m_graphic = GetComponent<Graphic>();
    }

    void Update()
    {
        m_graphic.SetVerticesDirty();
    }

}

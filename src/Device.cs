/*
 * Shared click and hover logic for an electrical control. It compares its child collider's
 * instance id with the ids that DetectSelection publishes. It answers whether the control is
 * hovered or held, or was just pressed or released. The press and release checks consume the
 * event. While not hovered, the outline cycles through hues in a coroutine; hovering stops that
 * and shows a white outline.
 */
using EPOOutline;
using System.Collections;
using UnityEngine;

public class Device : MonoBehaviour
{
    public GameObject roundedBoxPrefab;
    private int colliderId;
    private bool isHighlighted;
    private Outlinable bodyOutline;
    private bool skipUpdate;

    void Awake()
    {
        bodyOutline = GetComponentInChildren<Outlinable>();
        isHighlighted = false;
        // Awake throws if no RoundedCubeModified child exists, because .gameObject is read from
        // the result.
        colliderId = GetComponentInChildren<RoundedCubeModified>().gameObject.GetInstanceID();
    }

    void Start()
    {
        TurnOffHighlighting();
    }

	void Update ()
    {
        // After DisableHighlighting, hover is ignored for good and the hue cycle keeps running.
        if (skipUpdate)
        {
            return;
        }
		if (!isHighlighted && CheckHovered())
        {
            TurnOnHighlighting();
        }
        else if (isHighlighted && !CheckHovered())
        {
            TurnOffHighlighting();
        }
	}

    IEnumerator ChangeColor()
    {
        while (true)
        {
            // PingPong over 0..0.7 scaled by 0.4 gives a hue of 0 to 0.28, a full bounce taking
            // 2.8 s, so the % 1 never wraps.
            float i = 0.4f * Mathf.PingPong(Time.time / 2f, 0.7f);
            bodyOutline.FrontParameters.Color = Color.HSVToRGB(i % 1f, 1f, 1);
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// When it matches, the key-up id is cleared, so a second check before a new release returns
    /// false.
    /// </summary>
    public bool CheckSelectionOnKeyUp()
    {
        if (DetectSelection.instance.lastSelectedOnKeyUpId == colliderId)
        {
            DetectSelection.instance.ClearLastSelectedOnKeyUp();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Consumes the key-down event the same way CheckSelectionOnKeyUp consumes key-up.
    /// </summary>
    public bool CheckSelectionOnKeyDown()
    {
        if (DetectSelection.instance.lastSelectedOnKeyDownId == colliderId)
        {
            DetectSelection.instance.ClearLastSelectedOnKeyDown();
            return true;
        }
        return false;
    }

    public bool CheckCurrentlyClicked()
    {
        if (DetectSelection.instance.currentlyClickedId == colliderId)
        {
            return true;
        }
        return false;
    }

    public bool CheckHovered()
    {
        if (DetectSelection.instance.hoveredId == colliderId)
        {
            return true;
        }
        return false;
    }

    public void DisableHighlighting()
    {
        skipUpdate = true;
        TurnOffHighlighting();
    }

    private void TurnOnHighlighting()
    {
        isHighlighted = true;
        bodyOutline.FrontParameters.Color = Color.white;
        // Stopping the coroutines halts the hue cycle so the white outline stays.
        StopAllCoroutines();
    }

    private void TurnOffHighlighting()
    {
        isHighlighted = false;
        // Each call starts a new cycle, and TurnOnHighlighting stops all of them.
        StartCoroutine(ChangeColor());
    }
}

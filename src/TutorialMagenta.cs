/*
 * Checks the player's ColorCheck and the flashlight every frame. Once the power colour equals
 * ColorCheckPlayer.lightColor with the battery ON, it schedules a magenta prompt half a second
 * later. Once the flashlight is GOING_UP after that, it schedules hiding the prompt and destroying
 * this object a second later.
 */
using UnityEngine;

public class TutorialMagenta : MonoBehaviour
{
    private bool tutorialAlreadyStarted;
    private ColorCheck cc;
    void Start()
    {
        // Reads the ColorCheck from the player object once, so PlayerMovement.instance must exist
        // by Start.
        cc = PlayerMovement.instance.transform.GetComponent<ColorCheck>();
    }

    void StartTutorial()
    {
        HelpTextUI.instance.ShowBlink("Magenta Action: " 
            + PlayerFlashlight.magentaKeyCode);
    }

    void EndTutorial()
    {
        HelpTextUI.instance.HideBlink();
        Destroy(gameObject);
    }

    void Update()
    {
        if (!tutorialAlreadyStarted && cc.powerColor == ColorCheckPlayer.lightColor
            && PlayerFlashlight.instance.currentBatteryState == PlayerFlashlight.BatteryState.ON)
        {
            tutorialAlreadyStarted = true;
            Invoke("StartTutorial", 0.5f);
        }

        // This branch is not latched and may queue EndTutorial on several frames; the first run
        // destroys the object.
        if (tutorialAlreadyStarted &&
            PlayerFlashlight.instance.currentPositionState == PlayerFlashlight.PositionState.GOING_UP)
        {
            Invoke("EndTutorial", 1f);
        }
    }
}

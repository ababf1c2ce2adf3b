/*
 * Shows a blinking teleport prompt half a second after the player first enters this trigger. It
 * hides the prompt and destroys this object one second after the next Teleport.OnTeleport event.
 * Teleports before the player enters are ignored.
 */
using UnityEngine;

public class TutorialCyan : MonoBehaviour
{
    private bool tutorialAlreadyStarted;

    private void Start()
    {
        Teleport.OnTeleport += InvokeEndTutorial;
    }

    private void StartTutorial()
    {
        HelpTextUI.instance.ShowBlink(
            "Cyan Action: Hold " + Teleport.teleportKeyCode + ", then release.");
    }

    private void InvokeEndTutorial()
    {
        // A teleport before the trigger is entered must not remove this tutorial before it has
        // been shown.
        if (!tutorialAlreadyStarted)
        {
            return;
        }

        Invoke("EndTutorial", 1f);
    }

    private void EndTutorial()
    {
        HelpTextUI.instance.HideBlink();
        Destroy(gameObject);
    }

    private void OnTriggerEnter()
    {
        if (tutorialAlreadyStarted)
        {
            return;
        }

        tutorialAlreadyStarted = true;
        Invoke("StartTutorial", 0.5f);
    }

    private void OnDestroy()
    {
        // Unsubscribing keeps the static event from calling into this destroyed object.
        Teleport.OnTeleport -= InvokeEndTutorial;
    }
}

/*
 * One step in a chain of trigger volumes. Entering the volume ends previousTutorial, which hides
 * its prompt and destroys it. If helpText is set, this volume then shows its own prompt after half
 * a second and sets the optional IntensityLogic State to 1.
 */
using UnityEngine;

public class TutorialPlayerMovement : MonoBehaviour
{
    public IntensityLogic intensityLogic;
    [Multiline] public string helpText;
    public TutorialPlayerMovement previousTutorial;
    private bool tutorialAlreadyStarted;

    void StartTutorial()
    {
        HelpTextUI.instance.ShowBlink(helpText);
        if (intensityLogic != null)
        {
            intensityLogic.State = 1f;
        }
    }

    public void EndTutorial()
    {
        HelpTextUI.instance.HideBlink();
        Destroy(gameObject);
    }

    void OnTriggerEnter()
    {
        if (tutorialAlreadyStarted)
        {
            return;
        }

        // Closing the previous step first stops two prompts from competing for HelpTextUI.
        if (previousTutorial != null)
        {
            previousTutorial.EndTutorial();
        }
        // A volume with no text only closes the previous step and never marks itself started.
        if (helpText != "")
        {
            tutorialAlreadyStarted = true;
            Invoke("StartTutorial", 0.5f);
        }
    }
}

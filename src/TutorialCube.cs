/*
 * Runs a two-step help sequence on the player's cube. A blinking attract prompt appears one second
 * after start. The first press of the attract key clears it and queues the throw prompt half a
 * second later. A later throw key press hides the prompt and destroys this object one second after
 * that.
 */
using UnityEngine;

public class TutorialCube : MonoBehaviour
{
    private bool attractTutorialDone;
    private bool throwTutorialDone;

    private void Start()
    {
        Invoke("StartTutorialAttract", 1f);
    }

    private void StartTutorialAttract()
    {
        HelpTextUI.instance.ShowBlink("Attract Cube: Hold " + CubeController.KEY_FOR_ATTRACTING);
    }

    private void StartTutorialThrow()
    {
        HelpTextUI.instance.ShowBlink("Throw Cube: " + CubeController.KEY_FOR_THROWING);
    }

    private void EndTutorialAttract()
    {
        HelpTextUI.instance.HideBlink();
    }

    private void EndTutorialThrow()
    {
        HelpTextUI.instance.HideBlink();
        Destroy(gameObject);
    }

    private void Update()
    {
        if (!attractTutorialDone && Input.GetKeyDown(CubeController.KEY_FOR_ATTRACTING))
        {
            attractTutorialDone = true;
            CancelInvoke();
            EndTutorialAttract();
            Invoke("StartTutorialThrow", 0.5f);
        }

        // The throw key counts only after the attract step is done, so pressing it early does
        // nothing.
        if (!throwTutorialDone && attractTutorialDone && Input.GetKeyDown(CubeController.KEY_FOR_THROWING))
        {
            throwTutorialDone = true;
            // Invoke runs EndTutorialThrow later; the flag stops more throw presses from queueing
            // it again.
            Invoke("EndTutorialThrow", 1f);
        }
    }
}

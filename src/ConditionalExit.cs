using System.Collections.Generic;
using UnityEngine;

public class ConditionalExit : MonoBehaviour
{

    public MovementLogic movementLogic; //(link in editor)
    public List<LogicalOutputSingle> logicalOutputs = new List<LogicalOutputSingle>(); //link in editor the desired logical outputs
    public float ledDistanceFromCenter; //(link in editor)
    public float ledAngleSeparation; //(link in editor)

    bool alreadyStarted;

    void Update() {

        if (alreadyStarted) {
            return;
        }

        //check if all logical outputs are active
        foreach (LogicalOutputSingle lo in logicalOutputs) {
            if (lo.State < .5f) {
                return;
            }
        }

        //Start the activation sequence of our exit.
        alreadyStarted = true;

        //Start exit pole movement
        movementLogic.OnClick();
        movementLogic.State = 1f;
        movementLogic.AfterDelay();
    }

}

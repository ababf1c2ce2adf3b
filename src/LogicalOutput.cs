/*
 * Base for objects that hold a numeric state. Assigning State stores the value and immediately
 * calls the subclass's UpdateState, where inputs and dependents are refreshed. UpdateInputs tells
 * each registered LogicalInput to follow this output.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class LogicalOutput : MonoBehaviour
{
    public float startState; // When scene starts
    private float state = 0; // Current state

    protected List<LogicalInput> inputs = new List<LogicalInput>();

    public abstract void OnClick();
    public abstract void SetToStartState();
    public abstract void AfterDelay();
    public abstract void UpdateState();
    public abstract List<LogicalOutputSingle> GetOutputs();

    // Property to set state (MONOSTABLE and ASTABLE) or to press the button (BISTABLE)
    public float State
    {
        get
        {
            return state;
        }
        set
        {
            // Stored before UpdateState runs, so overrides read the new value through State.
            state = value;
            UpdateState();
        }
    }

    protected void UpdateInputs()
    {
        foreach (LogicalInput input in inputs)
        {
            input.FollowOutput();
        }
    }
    public void AddInput(LogicalInput input)
    {
        inputs.Add(input);
    }

    public void ClearInputs()
    {
        inputs.Clear();
    }

}

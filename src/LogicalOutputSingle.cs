/*
 * Base for outputs that drive concrete things and LED indicators. Each output may belong to one
 * coordinated group or one uncoordinated group, but not both. In a coordinated group, the group
 * sets the start state and refreshes inputs, and this class only updates dependents and LEDs.
 * Subclasses supply the dependent update, LED creation and dependent clearing.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class LogicalOutputSingle : LogicalOutput
{

    public LogicalOutputGroup optionalGroup;
    public LogicalOutputGroupUncoordinated optionalUncoordinatedGroup;

    private List<Led> indicators = new List<Led>();
    

    protected abstract void UpdateDependents();
    public abstract GameObject CreateLedIndicator(Transform t, Led.Type type);
    public abstract void ClearDependents();

    /// <summary>
    /// Registers with whichever group is set. If neither is set nothing happens, and if both are
    /// set it throws InvalidSceneDesignException.
    /// </summary>
    public void AddToGroup()
    {
        if (optionalGroup != null && optionalUncoordinatedGroup != null)
        {
            throw new InvalidSceneDesignException("Can't assign two groups to the same logical output.");
        }
        if (optionalGroup == null && optionalUncoordinatedGroup != null)
        {
            optionalUncoordinatedGroup.AddOutput(this);
        }
        if (optionalGroup != null && optionalUncoordinatedGroup == null)
        {
            optionalGroup.AddOutput(this);
        }

    }
    public override void SetToStartState()
    {
        // Grouped members get their start value later, when the group's SetToStartState copies its
        // State into them.
        if (optionalGroup == null)
        {
            State = startState;
        }
    }

    protected void UpdateLeds()
    {
        UpdateLeds(State);
    }

    public void UpdateLeds(float state)
    {
        foreach (Led indicator in indicators)
        {
            indicator.UpdateLed(state);
        }
    }

    public override void UpdateState()
    {
        // Skipped when grouped, because LogicalOutputGroup.UpdateState already refreshed the
        // inputs before assigning this State.
        if (optionalGroup == null)
        {
            UpdateInputs();
        }

        UpdateDependents();
        UpdateLeds();
    }

    public void AddLed(Led newLedScript)
    {
        if (newLedScript == null)
        {
            throw new System.NullReferenceException("The Led script could not be found on the given led prefab");
        }
        indicators.Add(newLedScript);

    }

    public void ClearLeds()
    {
        indicators.Clear();
    }

    public override List<LogicalOutputSingle> GetOutputs()
    {
        // Builds a new one-element list on each call, so a single output can be iterated like a
        // group.
        return new List<LogicalOutputSingle>() { this };
    }

}

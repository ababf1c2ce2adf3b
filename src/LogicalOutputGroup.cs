/*
 * Fans one state out to several single outputs. Setting the group's State refreshes the group's
 * inputs once, then copies the value into each member. Each member skips its own input refresh
 * because optionalGroup is set. Clicks and post-delay calls are forwarded to every member.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogicalOutputGroup : LogicalOutput
{
    protected List<LogicalOutputSingle> outputs = new List<LogicalOutputSingle>();

    public override void SetToStartState()
    {
        State = startState;
    }
    public override void OnClick()
    {
        foreach (LogicalOutputSingle output in GetOutputs())
        {
            output.OnClick();
        }

    }
    public override void AfterDelay()
    {
        foreach (LogicalOutputSingle output in GetOutputs())
        {
            output.AfterDelay();
        }

    }

    public void AddOutput(LogicalOutputSingle o)
    {
        outputs.Add(o);
    }

    public void ClearOutputs()
    {
        outputs.Clear();
    }

    public override void UpdateState()
    {
        UpdateInputs();
        foreach (LogicalOutputSingle s in GetOutputs())
        {
            // Each assignment runs that member's UpdateState, so its dependents and LEDs are
            // updated one member at a time.
            s.State = State;
        }
    }

    public override List<LogicalOutputSingle> GetOutputs()
    {
        return outputs;
    }

}

/*
 * Holds a list of single outputs with no shared state. OnClick and AfterDelay act on whatever list
 * the caller passes in rather than on the stored one.
 */
using System.Collections.Generic;
using UnityEngine;

public class LogicalOutputGroupUncoordinated : MonoBehaviour {

    protected List<LogicalOutputSingle> outputs = new List<LogicalOutputSingle>();

    public void SortOutputs()
    {
        // Orders members by game object name with string.Compare. List.Sort is unstable, so
        // members with equal names have no guaranteed order.
        outputs.Sort((x, y) => string.Compare(x.gameObject.name, y.gameObject.name));
    }

    public void OnClick(List<LogicalOutputSingle> outputsToUse)
    {
        foreach (LogicalOutputSingle output in outputsToUse)
        {
            output.OnClick();
        }

    }
    public void AfterDelay(List<LogicalOutputSingle> outputsToUse)
    {
        foreach (LogicalOutputSingle output in outputsToUse)
        {
            output.AfterDelay();
        }

    }

    public void AddOutput(LogicalOutputSingle o)
    {
        outputs.Add(o);
    }

    public List<LogicalOutputSingle> GetOutputs()
    {
        return outputs;
    }

    public void ClearOutputs()
    {
        outputs.Clear();
    }

}

/*
 * Drives Trajectory objects from the inherited State, which is read as a fraction of each path. A
 * click pauses every trajectory and stops its audio. AfterDelay unpauses them and starts a move
 * toward the current State, so motion happens only after the delay step. SetToInitialPosition
 * snaps the trajectories to State without animating. LED indicators are arrows pitched by
 * indicatorAngle inside a new LedWrapper object, and that wrapper is what callers receive.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovementLogic : LogicalOutputSingle
{
    /// <summary>
    /// Pitch in degrees for the arrow indicators. The ON arrow adds another 180 degrees, so it
    /// points opposite to the OFF arrow.
    /// </summary>
    public float indicatorAngle = 90;
    private List<Trajectory> trajectories = new List<Trajectory>();

    public void SetToInitialPosition()
    {
        foreach (Trajectory traj in trajectories)
        {
            // JumpTo places each trajectory immediately. For example, State 0.5 puts a line
            // trajectory halfway along its translateBy.
            traj.JumpTo(State);
        }
    }

    public override void OnClick()
    {
        foreach (Trajectory traj in trajectories)
        {
            // Pausing holds a running move coroutine inside its wait loop until AfterDelay
            // replaces it.
            traj.paused = true;
            traj.StopAudio();
        }
    }
    public override void AfterDelay()
    {
        foreach (Trajectory traj in trajectories)
        {
            traj.paused = false;
            // MoveTo stops the trajectory's coroutines first, so any move under way is replaced by
            // one toward the current State, starting from where the object now is.
            traj.MoveTo(State);
        }
    }

    protected override void UpdateDependents()
    {
        // Il n'y a aucune dépendence pour MovementLogic :
        // Toutes les trajectoires ont été instanciées et ajoutées pendant la configuration
    }

    public override GameObject CreateLedIndicator(Transform t, Led.Type type)
    {
        GameObject indicator;
        PrefabCollection prefabSource = FindObjectOfType<PrefabCollection>();
        MaterialCollection materialSource = FindObjectOfType<MaterialCollection>();
        // The wrapper is parented to t keeping local values, and the arrow's rotation and scale
        // below are set relative to it.
        GameObject wrapper = new GameObject("LedWrapper");
        wrapper.transform.SetParent(t, false);

        // Flèche simple ou double
        if (type == Led.Type.ON)
        {
            indicator = Instantiate(prefabSource.ledArrow, wrapper.transform, false);
            indicator.transform.localEulerAngles = new Vector3(indicatorAngle + 180, 0, 0);
            Led ledScript = indicator.GetComponent<Led>();
            ledScript.SetLogicalOutput(this);
            ledScript.UpdateLed(0);
        }
        else if (type == Led.Type.OFF)
        {
            indicator = Instantiate(prefabSource.ledArrow, wrapper.transform, false);
            indicator.transform.localEulerAngles = new Vector3(indicatorAngle, 0, 0);
            Led ledScript = indicator.GetComponent<Led>();
            ledScript.FlipMaterials();
            ledScript.SetLogicalOutput(this);
            ledScript.UpdateLed(0);
        }
        else if (type == Led.Type.LITE)
        {
            indicator = Instantiate(prefabSource.ledDoubleArrowLite, wrapper.transform, false);
            indicator.transform.localEulerAngles = new Vector3(indicatorAngle, 0, 0);
            indicator.transform.localScale = Vector3.one * 0.12f;  // Hard codé flemme
            // The double-arrow prefab needs children named LeftArrow and RightArrow that carry a
            // Led. If either is missing, Find returns null and the GetComponent call throws.
            Led arrow1 = indicator.transform.Find("LeftArrow").GetComponent<Led>();
            arrow1.SetLogicalOutput(this);
            arrow1.UpdateLed(0f);
            Led arrow2 = indicator.transform.Find("RightArrow").GetComponent<Led>();
            arrow2.SetLogicalOutput(this);
            arrow2.UpdateLed(0f);
        }
        else if (type == Led.Type.LITE_FOCUS)
        {
            indicator = Instantiate(prefabSource.ledDoubleArrowLite, wrapper.transform, false);
            // Focus adds a background behind the arrows, scaled (0.5, 4, 2.5) under the indicator,
            // which is itself scaled to 0.12.
            GameObject tempbackground = Instantiate(prefabSource.ledBackground, indicator.transform, false);
            tempbackground.transform.localScale = new Vector3(0.5f, 4f, 2.5f);
            indicator.transform.localEulerAngles = new Vector3(indicatorAngle, 0, 0);
            indicator.transform.localScale = Vector3.one * 0.12f;  // Hard codé flemme
            Led arrow1 = indicator.transform.Find("LeftArrow").GetComponent<Led>();
            arrow1.SetLogicalOutput(this);
            arrow1.UpdateLed(0f);
            Led arrow2 = indicator.transform.Find("RightArrow").GetComponent<Led>();
            arrow2.SetLogicalOutput(this);
            arrow2.UpdateLed(0f);

        }
        else
        {
            throw new InvalidSceneDesignException("Led type " + type.ToString() + " not implemented");
        }

        // The wrapper is returned instead of the arrow, so callers position the wrapper.
        return wrapper;
    }

    public void AddTrajectory(Trajectory trajToAdd)
    {
        trajectories.Add(trajToAdd);
    }

    public override void ClearDependents()
    {
        trajectories.Clear();
    }
}

/*
 * Runs trajectories back and forth through a list of stop positions, each a fraction of the path,
 * with one endless coroutine per trajectory. A State above 0.5 means running and 0.5 or below
 * means stopped, and this is applied only in AfterDelay. With continuousStopPositions, each
 * trajectory's paused flag freezes it mid-move. Otherwise the shared oscillatorPaused flag holds
 * the loop at the next stop. Nothing moves until SetToInitialPosition starts the loops.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OscillatorLogic : LogicalOutputSingle {

    /// <summary>
    /// When set, each cycle returns to the first stop with an instant jump instead of an animated
    /// move.
    /// </summary>
    public bool jumpBackToStart;
    public float secondsBetweenCycles;
    public bool continuousStopPositions;
    /// <summary>
    /// Needs at least one entry, because SetToInitialPosition reads index 0.
    /// </summary>
    public List<float> stopPositionPercents;
    private List<Trajectory> trajectories = new List<Trajectory>();
    /// <summary>
    /// The loop checks this only after a move is done, so it never stops a trajectory mid-move.
    /// </summary>
    bool oscillatorPaused = false;

    public void SetToInitialPosition()
    {
        foreach (Trajectory traj in trajectories)
        {
            // Snaps to the first stop, applies the current run or stop state, then starts one loop
            // per trajectory.
            traj.JumpTo(stopPositionPercents[0]);
        }
        this.AfterDelay();
        foreach (Trajectory traj in trajectories)
        {
            // The loop runs on this component, while Trajectory.MoveTo stops coroutines only on
            // the trajectory, so starting a move does not end the loop.
            this.StartCoroutine(ActivateBackAndForth(traj));
        }
    }

    public override void OnClick()
    {
        // A click at State below 0.5 silences each trajectory's audio. At higher states the sound
        // continues.
        if (State < 0.5f)
        {
            foreach (Trajectory traj in trajectories)
            {
                traj.StopAudio();
            }
        }
    }
    private IEnumerator ActivateBackAndForth(Trajectory traj)
    {
        while (true)
        { 
            for (int i = 0; i < stopPositionPercents.Count; i++)
            {
                // With stops [0, 1, 0.5], the loop moves 0 to 1 to 0.5, then returns to 0 by
                // moving, or by jumping when jumpBackToStart is set.
                if (jumpBackToStart && i == 0)
                {
                    traj.JumpTo(stopPositionPercents[i]);
                }
                else
                {
                    traj.MoveTo(stopPositionPercents[i]);
                }
                // Waits until the trajectory reports done and the oscillator is unpaused, then
                // waits secondsBetweenCycles before the next stop.
                while (traj.done == false || oscillatorPaused == true)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(secondsBetweenCycles);
            }
        }
    }
    public override void AfterDelay()
    {
        // The four branches cover both modes for a running state (above 0.5) and a stopped state
        // (0.5 or below).
        if (continuousStopPositions && State > 0.5f)
        {
            foreach (Trajectory traj in trajectories)
            {
                traj.paused = false;
            }
        }
        else if (continuousStopPositions && State <= 0.5f)
        {
            foreach (Trajectory traj in trajectories)
            {
                traj.paused = true;
            }
        }
        else if (!continuousStopPositions && State > 0.5f)
        {
            oscillatorPaused = false;
        }
        else if (!continuousStopPositions && State <= 0.5f)
        {
            oscillatorPaused = true;
        }
    }

    protected override void UpdateDependents()
    {
        // Il n'y a aucune dépendence pour OscillatorLogic :
        // Toutes les trajectoires ont été instanciées et ajoutées pendant la configuration
    }
    public override GameObject CreateLedIndicator(Transform t, Led.Type type)
    {
        GameObject indicator;
        PrefabCollection prefabSource = FindObjectOfType<PrefabCollection>();
        if (type == Led.Type.ON)
        {
            indicator = Instantiate(prefabSource.ledDoubleArrow, t, false);
            Led ledScript = indicator.GetComponent<Led>();
            ledScript.SetLogicalOutput(this);
            ledScript.UpdateLed(0);
        }
        else if (type == Led.Type.OFF)
        {
            // OFF shows a pause symbol whose LeftPart and RightPart children each carry a Led.
            // LITE reuses the ON arrow, and LITE_FOCUS falls through to the exception.
            indicator = Instantiate(prefabSource.ledOscillatorPause, t, false);
            Led leftPartLed = indicator.transform.Find("LeftPart").GetComponent<Led>();
            leftPartLed.SetLogicalOutput(this);
            leftPartLed.UpdateLed(0);
            Led rightPartLed = indicator.transform.Find("RightPart").GetComponent<Led>();
            rightPartLed.SetLogicalOutput(this);
            rightPartLed.UpdateLed(0);
        }
        else if (type == Led.Type.LITE)
        {
            indicator = Instantiate(prefabSource.ledDoubleArrow, t, false);
            Led ledScript = indicator.GetComponent<Led>();
            ledScript.SetLogicalOutput(this);
            ledScript.UpdateLed(0);
        }
        else
        {
            throw new InvalidSceneDesignException("Led type " + type.ToString() + " not implemented");
        }
        return indicator;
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

/*
 * Rotates this object about its local Y axis, starting at angleBegin and sweeping totalAngle
 * degrees. The angle increases, or decreases when inverseAngularSpeed is set. Setting
 * CurrentPercent writes the rotation at once, so both JumpTo and the coroutine move the object
 * through it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrajectoryCurve : Trajectory
{
    // Physical values set in the inspector
    public float angularSpeedMagnitude;
    public bool inverseAngularSpeed;
    public float angleBegin;
    public float angleEnd;


    private float currentPercent;
    private float totalAngle;

	private float CurrentPercent
	{
        get
        {
            return currentPercent;
        }
        set { 
            currentPercent = value;
            transform.localEulerAngles = new Vector3(0, PercentToAngle(currentPercent), 0);
        }
	}
    

    protected override void Awake()
    {
        base.Awake();
        angleBegin = Utilities.NormalizeAngle(angleBegin);
        angleEnd = Utilities.NormalizeAngle(angleEnd);

        // Calcule totalAngle pour qu'il soit toujours positif
        if (inverseAngularSpeed ^ (angleEnd >= angleBegin))
        {
            totalAngle = Mathf.Abs(angleEnd - angleBegin);
        }
        else
        {
            totalAngle = 360 - Mathf.Abs(angleEnd - angleBegin);
        }
    }

    public override void JumpTo(float targetPercent)
    {
        CurrentPercent = targetPercent;

        StopAudio();
        done = true;
    }

    private float PercentToAngle(float percent)
    {
        // With begin 30, totalAngle 60, forward direction and percent 0.5, the angle is 30 + 30 =
        // 60.
        return Utilities.NormalizeAngle(angleBegin + (inverseAngularSpeed ? -1 : 1) * percent * totalAngle);
    }

    protected override IEnumerator MoveToCoroutine(float targetPercent)
    {
        done = false;
        StartAudio();

        // Converts degrees per second to path fraction per second. For example, 30 over a total of
        // 60 gives 0.5 per second, so a full sweep takes two seconds.
        float percentSpeed = angularSpeedMagnitude / totalAngle;
        // Mathf.Sign returns 1 for zero, so a move to the current percent overshoots on its first
        // step, skips the loop, and just snaps.
        float sign = Mathf.Sign(targetPercent - CurrentPercent);

        float percent = CurrentPercent + sign * percentSpeed * Time.deltaTime;
        // The loop stops before passing the target, and the final assignment snaps exactly onto
        // it.
        while (sign * percent < sign * targetPercent)
        {

            // While paused, percent does not advance, so the move resumes where it stopped.
            while (paused)
            {
                yield return null;
            }

            CurrentPercent = percent;
            yield return null;

            percent += sign * percentSpeed * Time.deltaTime;
        }

        StopAudio();

        CurrentPercent = targetPercent;
        done = true;
    }
}

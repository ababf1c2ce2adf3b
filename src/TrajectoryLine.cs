/*
 * Slides this object along translateBy from its local position at Awake. Percent 0 is that
 * position and 1 is that position plus translateBy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrajectoryLine : Trajectory
{
    public float speed;
    public Vector3 translateBy;

    private Vector3 positionBegin;

    protected override void Awake()
    {
        base.Awake();
        // Captured once, so every target is measured from where the object sat at Awake, not from
        // its current position.
        positionBegin = transform.localPosition;
    }

    public override void JumpTo(float targetPercent)
    {
        SetPosition(positionBegin + targetPercent * translateBy);

        StopAudio();
        done = true;
    }
    protected override IEnumerator MoveToCoroutine(float targetPercent)
    {
        done = false;
        StartAudio();

        // Moves straight from the current position, so an interrupted move continues from wherever
        // it stopped. With speed 2 and 3 units left, the move takes about 1.5 seconds.
        Vector3 positionWhenCoroutineStarted = GetPosition();
        Vector3 targetPosition = positionBegin + targetPercent * translateBy;
        Vector3 vecteurDeplacement = (targetPosition - positionWhenCoroutineStarted);

        float distance = speed * Time.deltaTime;
        // Stops once the travelled distance reaches the remaining length, then snaps to the
        // target. Time spent paused adds no distance.
        while (distance < vecteurDeplacement.magnitude)
        {
            while (paused)
            {
                yield return null;
            }

            SetPosition(positionWhenCoroutineStarted + distance * vecteurDeplacement.normalized);

            yield return null;
            distance += speed * Time.deltaTime;
        }

        StopAudio();

        SetPosition(targetPosition);
        done = true;
    }

    private void SetPosition(Vector3 newPosition)
    {
        transform.localPosition = newPosition;
    }

    private Vector3 GetPosition()
    {
        return transform.localPosition;
    }
}

/*
 * Base for movable parts driven by a MovementLogic or an OscillatorLogic. Subclasses define JumpTo
 * and an animated MoveToCoroutine over a 0 to 1 path fraction, and set done on arrival. Callers
 * set paused to freeze motion and poll done to wait for a move to finish. An AudioSource on the
 * same object plays while moving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class Trajectory : MonoBehaviour
{
    public MovementLogic movementLogic;
    public OscillatorLogic oscillatorLogic;
    [HideInInspector]
    public bool done = false;
    [HideInInspector]
    public bool paused = false;

    private AudioSource audioSource;

    public abstract void JumpTo(float targetPercent);
    protected abstract IEnumerator MoveToCoroutine(float targetPercent);

    public void MoveTo(float targetPercent)
    {
        // Stops any move in progress, so only one coroutine drives this object. The new move
        // starts from the current position.
        this.StopAllCoroutines();
        this.StartCoroutine(MoveToCoroutine(targetPercent));
    }

    public void AddToOutput()
     {
        // Assigning both logics throws, and assigning neither leaves the trajectory unregistered.
        if (oscillatorLogic != null && movementLogic != null)
        {
            throw new InvalidSceneDesignException("Can't assign two movement logic and oscillator logic to the same trajectory.");
        }
        if (movementLogic != null && oscillatorLogic == null)
        {
            movementLogic.AddTrajectory(this);
        }
        if (oscillatorLogic != null && movementLogic == null)
        {
            oscillatorLogic.AddTrajectory(this);
        }

    }

    protected virtual void Awake()
    {
        // StartAudio and StopAudio read audioSource.enabled, so this object needs an AudioSource.
        audioSource = GetComponent<AudioSource>();
    }
    public void StartAudio()
    { 
        if (audioSource.enabled)
        {
            audioSource.Play();
        }
    }
    public void StopAudio()
    {
        if (audioSource.enabled)
        {
            audioSource.Stop();
        }
    }
}

/*
 * Moves the rig that holds the main camera between the player and a fixed overhead pose when the
 * top-view key is pressed, then back again. Update picks the direction. GoToTopView and
 * GoToGameView set the state, raise the static events and restart the one flight coroutine.
 * MoveCamera glides position and rotation together at a constant speed. Pressing the key
 * mid-flight reverses from wherever the rig is, since every flight starts from the current
 * transform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using PathCreation;
using UnityEngine;

/// Script that makes you able to see a view from top
public class CameraMovementTopView : MonoBehaviour
{
    /// <summary>
    ///  All the possible states of CameraMovementTopView
    /// </summary>
    public enum State
    {
        IN_GAME,
        GOING_TO_TOP_VIEW,
        IN_TOP_VIEW,
        GOING_TO_GAME,
    }
    
    /// <summary>
    /// Each static event starts with an empty handler, so it can be raised with no subscribers.
    /// OnTopViewEnter fires when the climb starts, OnTopViewExit when the descent starts, and
    /// OnGameViewEnter only after the rig lands back at the player.
    /// </summary>
    public static event Action OnTopViewEnter = ()=>{};
    public static event Action OnTopViewExit = ()=>{};
    public static event Action OnGameViewEnter = ()=>{};
    public State currentState;
    public static Vector3 cameraPositionInSky = Vector3.zero;
    public static Quaternion cameraRotationInSky = Quaternion.Euler(Vector3.zero);
    /// <summary>
    /// The keyCode to activate this features.
    /// </summary>
    public static KeyCode topViewKeyCode = KeyCode.Tab;
    
    private static Quaternion savedCameraRotation;
    private static Vector3 savedCameraPosition;

    public Transform playerBody;
    private Transform mainCamera;

    private float speed = 10f;

    #region ENTRY POINTS
    void Awake()
    {
        mainCamera = transform.Find("MainCamera");
    }
  
    private void Update()
    {
        if (Input.GetKeyDown(topViewKeyCode))
        {
            if(currentState == State.IN_GAME)
                speed = RecalculateSpeed();
            if (currentState == State.IN_TOP_VIEW || currentState == State.GOING_TO_TOP_VIEW)
            {
                GoToGameView();
            }
            else if (currentState == State.IN_GAME || currentState == State.GOING_TO_GAME)
            {
                GoToTopView();
            }
        }
    }
    #endregion

    /// <summary>
    /// True from the start of the climb until the rig lands back at the player.
    /// </summary>
    public static bool TopViewIsShowing()
    {
        CameraMovementTopView topView = FindObjectOfType<CameraMovementTopView>();
        return topView != null && topView.currentState != State.IN_GAME;
    }

    /// <summary>
    /// Returns the speed that covers the player-to-sky distance in baseSeconds. With the sky point
    /// 20 units away the speed is 20 units per second, so the climb takes one second. It is only
    /// recomputed when leaving IN_GAME, so a reversal mid-flight reuses it.
    /// </summary>
    float RecalculateSpeed()
    {
        float baseSeconds = 1.0f;
        return (cameraPositionInSky - playerBody.position).magnitude / baseSeconds;
    }
    
    private void GoToTopView()
    {
        // The rotation is saved only when starting from IN_GAME, so turning back and forth
        // mid-flight still returns to the first view.
        if (currentState == State.IN_GAME)
        {
            savedCameraRotation = transform.rotation;
        }

        currentState = State.GOING_TO_TOP_VIEW;
        OnTopViewEnter();
        StopAllCoroutines();
        StartCoroutine (TopViewCoroutine());
    }

    private void GoToGameView()
    {
        currentState = State.GOING_TO_GAME;
        OnTopViewExit();
        StopAllCoroutines();
        StartCoroutine(GameViewCoroutine());
    }

    private IEnumerator TopViewCoroutine()
    {
        // The target is offset by the child camera's local Euler angles, so the child camera's own
        // tilt is taken out of the rig's final rotation.
        Quaternion quaternionToSkyView = Quaternion.Euler(cameraRotationInSky.eulerAngles-mainCamera.localEulerAngles);

        yield return MoveCamera(cameraPositionInSky, quaternionToSkyView);
        currentState = State.IN_TOP_VIEW;
    }

    private IEnumerator GameViewCoroutine()
    {
        yield return MoveCamera(playerBody.position, savedCameraRotation);
        currentState = State.IN_GAME;
        OnGameViewEnter(); 
    }

    private IEnumerator MoveCamera(Vector3 targetPosition, Quaternion targetRotation)
    {
        Vector3 initialPosition = transform.position;
        Vector3 vecteurDeplacement = targetPosition - initialPosition;
        Quaternion initialRotation = transform.rotation;
        float distance = 0;
        // Progress is the distance travelled along the straight line, and the same fraction drives
        // the Slerp, so both finish together. Unscaled time keeps the flight moving when the time
        // scale changes. If the rig is already at the target, the loop is skipped.
        while (distance < vecteurDeplacement.magnitude)
        {
            transform.position = initialPosition +
                                 vecteurDeplacement.normalized * distance;
            transform.rotation = Quaternion.Slerp(initialRotation,
                targetRotation,
                distance / vecteurDeplacement.magnitude);
            yield return null;
            distance += speed * Time.unscaledDeltaTime;
        }

        // Snaps onto the target, since the last step usually stops short of it.
        transform.rotation = targetRotation;
        transform.position = targetPosition;
    }

}

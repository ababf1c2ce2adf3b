/*
 * Lets the player teleport to a point found by a floor raycast while standing on the teleport
 * power color. Pressing the teleport key arms a request; while it stays armed and the player is
 * grounded, an indicator follows the raycast hit, and releasing the key moves the player to the
 * indicator. The cancel key, releasing the key, or holding the cube disarms the request and hides
 * the indicator. Static events report when the indicator shows or hides and when each teleport
 * happens.
 */
using System;
using UnityEngine;

public class Teleport : MonoBehaviour
{
    public static event Action OnAnimationShow = delegate { };
    public static event Action OnAnimationHide = delegate { };
    public static event Action OnTeleport = delegate { };
    
    public static KeyCode teleportKeyCode = KeyCode.Mouse0;
    public static KeyCode cancelTeleportKeyCode = KeyCode.Mouse1;
    
    private GameObject animatedTornado;
    private ColorCheck cc;
    private float maxTeleportDistance;
    private CharacterController controller;
    private ParticleSystem particles;
    private GameObject mainObject;
    /// <summary>
    /// Cleared every frame the cube is held, so a press made then is lost and the key must be
    /// pressed again.
    /// </summary>
    private bool teleportRequested;

    private void Awake()
    {
        cc = GetComponent<ColorCheck>();
        teleportRequested = false;
    }

    void Start()
    {
        // Instantiated without a parent, so the indicator's position does not follow the player.
        mainObject = Instantiate(PrefabCollection.instance.teleportIndicator);
        animatedTornado = mainObject.transform.Find("Indicator").gameObject;
        particles = mainObject.GetComponentInChildren<ParticleSystem>();
        animatedTornado.SetActive(false);
        controller = GetComponent<CharacterController>();

        // The raycast range equals the camera's far clip plane; the child path must exist or this
        // line throws.
        maxTeleportDistance = transform.Find("MainCameraMainMenuWrapper/MainCamera").GetComponent<Camera>().farClipPlane;
    }

    // Update is called once per frame
    void Update()
    {
        // Check if Cube is held
        if (CubeController.instance != null && CubeController.instance.IsHeld())
        {
            teleportRequested = false;
            HideAnimation();
            return;
        }

        // Register press on teleport key
        if (!teleportRequested && Input.GetKeyDown(teleportKeyCode))
        {
            teleportRequested = true;
        }

        // Check teleport color
        if (cc.powerColor == ColorCheckPlayer.teleportColor)
        {
            // Show teleport animation if holding key
            if (teleportRequested && GroundCheck.instance.isGrounded
                && DetectSelection.instance.CheckFloorRaycastHit(maxTeleportDistance, out RaycastHit hit))
            {
                // The target is half the controller height plus skin width above the hit, mirrored
                // by playerGravityFactor: height 2 and skin 0.08 put it 1.08 above the floor, or
                // 1.08 below when the factor is -1.
                MoveAnimation(hit.point + PlayerMovement.instance.playerGravityFactor * ((0.5f * controller.height + controller.skinWidth) * Vector3.up));
                
            }
            else
            {
                HideAnimation();
            }

            // Teleport if releasing key
            if (teleportRequested
                && Input.GetKeyUp(teleportKeyCode)
                && GroundCheck.instance.isGrounded
                && DetectSelection.instance.CheckFloorRaycastHit(maxTeleportDistance, out RaycastHit hit2))
            {
                // The conditions match the preview branch, so the indicator was moved this frame
                // and its position is the destination.
                transform.position = mainObject.transform.position;
                OnTeleport();
            }
        }
        else
        {
            HideAnimation();
        }
        
        // Detect whether needed to cancel teleportation
        if (Input.GetKeyDown(cancelTeleportKeyCode) || Input.GetKeyUp(teleportKeyCode))
        {
            teleportRequested = false;
            HideAnimation();
        }
    }

    // Hide the teleportation animation if it is currently visible
    void HideAnimation()
    {
        // Guarded so OnAnimationHide fires once per hide, not every frame.
        if (animatedTornado.activeSelf)
        {
            animatedTornado.SetActive(false);
            particles.gameObject.SetActive(false);
            OnAnimationHide();
            particles.Stop();
        }
    }

    // Move the animation to desired position and show it if needed
    void MoveAnimation(Vector3 newPosition)
    {
        // Show it
        if (!animatedTornado.activeSelf)
        {
            animatedTornado.SetActive(true);
            OnAnimationShow();
        }

        // Show particle system
        if (!particles.gameObject.activeSelf)
        {
            particles.gameObject.SetActive(true);
        }

        // Start particle system
        if (!particles.isPlaying)
        {
            particles.Play();
        }

        // Update position
        mainObject.transform.position = newPosition;
        // Keeps the player's yaw and tilts by 90 - factor*90: 0 degrees under normal gravity and
        // 180 when inverted, which flips the indicator.
        mainObject.transform.localEulerAngles = Vector3.up * PlayerMovement.instance.transform.localEulerAngles.y
                                              + Vector3.right * (90 - PlayerMovement.instance.playerGravityFactor * 90);
    }
}

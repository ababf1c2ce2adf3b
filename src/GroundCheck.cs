/*
 * Tests a sphere at the player's foot end against groundMask, or at the head end for ceilings, and
 * swaps which end counts as the feet when gravity is inverted. Sizes come from the
 * CharacterController in Start. CheckFloor must be called from elsewhere each frame, and it keeps
 * wasGrounded as the previous result so landings and take-offs can be detected.
 */
using JSAM;

using UnityEngine;

public class GroundCheck : MonoBehaviour
{
    public static GroundCheck instance;
    
    /// <summary>
    /// Is this object considered grounded?
    /// </summary>
    public bool isGrounded;
    /// <summary>
    /// Was grounded in previous frame.
    /// </summary>
    public bool wasGrounded;
    /// <summary>
    /// The layer mask corresponding to the ground.
    /// </summary>
    public LayerMask groundMask;
    
    /// <summary>
    /// Distance of sphere from gameObject's center.
    /// </summary>
    private float distanceFromCenter;
    /// <summary>
    /// Radius of sphere.
    /// </summary>
    private float sphereRadius;
    
    /// <summary>
    /// Is the ground detection enabled?
    /// </summary>
    private bool isEnabled;
    
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Too many instances of GroundCheck. Destroyed last created instance.");
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }
    }

    void Start()
    {
        CharacterController characterController = transform.GetComponent<CharacterController>();
        // Take height 2, radius 0.5 and skin width 0.08: the centre offset is 0.5 and the sphere
        // radius 0.668. After the 0.02 SphereOffset, the test sphere sits 0.52 from the centre
        // with radius 0.648. It reaches 1.168 units out, just past the capsule's end at 1.0.
        distanceFromCenter = characterController.height * 0.5f - characterController.radius;
        sphereRadius = characterController.radius + 2.1f * characterController.skinWidth;
        
        EnableGroundCheck();
        isGrounded = true;
        wasGrounded = true;
    }

    public void CheckFloor()
    {
        // While disabled, both flags keep their last values; DisableGroundCheck has already set
        // them to false.
        if (!isEnabled)
            return;

        wasGrounded = isGrounded;
        isGrounded = Physics.CheckSphere(transform.position 
                                         + DirectionForSphereCheck() * (distanceFromCenter + SphereOffset()), 
                                         sphereRadius - SphereOffset(), groundMask);
    }

    public bool CheckCeiling()
    {
        // The same sphere, mirrored to the other end of the capsule. This check ignores isEnabled.
        return Physics.CheckSphere(transform.position 
                                         - DirectionForSphereCheck() * (distanceFromCenter + SphereOffset()), 
            sphereRadius - SphereOffset(), groundMask);
    }

    /// <summary>
    /// Checks which direction sould we check for the ground - based on whether the gravity is inverted.
    /// </summary>
    /// <returns>Vector3.up if gravity is inverted, Vector3.down otherwise.</returns>
    private Vector3 DirectionForSphereCheck()
    {
        if (PlayerMovement.instance.GravityIsInverted())
            return Vector3.up;
        
        return Vector3.down;
    }

    /// <summary>
    /// Slightly reduces sphereRadius or increases distance from center.
    /// </summary>
    private float SphereOffset()
    {
        return 0.02f;
    }

    /// <summary>
    /// Enables the ground detection.
    /// </summary>
    public void EnableGroundCheck()
    {
        isEnabled = true;
    }

    /// <summary>
    /// Disables the ground detection.
    /// </summary>
    public void DisableGroundCheck()
    {
        isEnabled = false;
        isGrounded = false;
        wasGrounded = false;
    }
}

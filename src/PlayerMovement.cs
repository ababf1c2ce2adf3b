using System;
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    public static PlayerMovement instance;

    public static event Action OnJumpForbidden = delegate { };
    public static event Action OnLevelCompletion = delegate { };
    public static event Action<bool> OnGravityInversion = delegate { };

    // MEMBER FIELDS
    public static Vector3 environmentGravity = new Vector3(0f, -9.8f, 0f);
    public static Vector2 verticalBoundaries;

    // Player status
    public GravityState currentGravityState = GravityState.STANDARD;
    
    // Speed and movement
    // horizontal motion speed 
    public float lateralAcceleration;
    public float lateralDecceleration;
    public float maxWalkingSpeed;
    public float airBonusAcceleration;
    public float airBonusMaxSpeed;
    public float jumpSpeed;

    // vertical motion speed
    public Vector3 velocity;
    private ColorCheck cc;
    private CharacterController controller;
    private Vector3 velocityAirBonus = new Vector3();
    private KeyCode runKey = KeyCode.LeftShift;
    private float prevVerticalSpeed;
    private float prevVerticalPosition;
    private float runningFactor;
    public int playerGravityFactor;
    
    // The rig used to check the player position in the color detection system
    private Transform colorCheckRig;

    public enum GravityState
    {
        STANDARD, GOING_TO_INVERTED, INVERTED, GOING_TO_STANDARD
    }

    private void Awake()
    {
        // Singleton management
        if (instance != null)
        {
            Debug.LogError("Too many instances of PlayerMovement. Destroyed last created instance.");
            Destroy(this.gameObject);
            return;
        }
        instance = this;
        runningFactor = 2f;

        // Retrieve all needed components and objects
        controller = GetComponent<CharacterController>();
        colorCheckRig = transform.Find("ColorCheckRig");

        cc = GetComponent<ColorCheck>();

        Physics.gravity = environmentGravity;
    }

    private void Start()
    {
        prevVerticalSpeed = 0;
        currentGravityState = GravityState.STANDARD;
        playerGravityFactor = 1;
        velocityAirBonus = Vector3.zero;
    }

    private void Update()
    {
        // Update colors and health
        cc.UpdatePowerColor();
        DeathManager.instance.UpdateHealth();

        // Check collisions
        GroundCheck.instance.CheckFloor();

        // Player death by falling off limits
        if (transform.position.y < verticalBoundaries.x || transform.position.y > verticalBoundaries.y)
        {
            if (!DeathManager.instance.isDead)
            {
                DeathManager.instance.TriggerDeath(false);
            }
        }

        // Check for gravity switching
        if (currentGravityState == GravityState.STANDARD
            && cc.powerColor == ColorCheckPlayer.inverseGravityColor
            && GroundCheck.instance.isGrounded)
        {
            InitiateGravitySwitch(true);
        }
        if (currentGravityState == GravityState.INVERTED
            && cc.powerColor == ColorCheckPlayer.inverseGravityColor
            && GroundCheck.instance.isGrounded)
        {
            InitiateGravitySwitch(false);
        }

        if (MySceneManager.IsPausedOrSlowed())
        {
            return;
        }

        // Process movement on each axis
        VerticalMovement();
        LateralMovement();

        // Update collider position according to movement from current frame
        UpdateControllerPosition();
    }

    // Changes the player's gravity orientation
    private void InitiateGravitySwitch(bool inverted)
    {
        if (DeathManager.instance.cheatMode)
        {
            return;
        }
        
        currentGravityState = inverted ? GravityState.GOING_TO_INVERTED : GravityState.GOING_TO_STANDARD;
        GroundCheck.instance.isGrounded = false;
        GroundCheck.instance.DisableGroundCheck();
        playerGravityFactor = inverted ? -1 : 1;
        velocity.y = 0;
        OnGravityInversion(inverted);
    }

    // Check whether any of the lateral movement keys ["WASD"] are pressed
    private bool LateralMovementKeysArePressed()
    {
        return Input.GetAxisRaw("Horizontal") != 0 || Input.GetAxisRaw("Vertical") != 0;
    }

    // Process horizontal motion
    private void LateralMovement()
    {
        // Get Horizontal and Vertical axis values according to Unity's input manager
        float x = Input.GetAxisRaw("Horizontal");
        float z = Input.GetAxisRaw("Vertical");

        // Get the vector that the player is currently trying to move towards, based on last measurement (usually 60 fps)
        Vector3 lateralMoveVector = (transform.right * x + transform.forward * z).normalized;

        // Process air bonus
        if (!GroundCheck.instance.isGrounded)
        {
            float adaptedMaxSpeed = airBonusMaxSpeed * ((TheCube.instance != null && TheCube.instance.activePowerColor == TheCube.lowGravityColor) ? 5 : 1);
            float adaptedAcceleration = airBonusAcceleration * ((TheCube.instance != null && TheCube.instance.activePowerColor == TheCube.lowGravityColor) ? 5 : 1);
            velocityAirBonus += adaptedAcceleration * Time.unscaledDeltaTime * lateralMoveVector;

            // Clamp horizontal speed so it doesn't exceed limit
            if (velocityAirBonus.magnitude > adaptedMaxSpeed)
            {
                float factor = adaptedMaxSpeed / velocityAirBonus.magnitude;
                velocityAirBonus.x *= factor;
                velocityAirBonus.z *= factor;
            }
            return;
        }
        velocityAirBonus = Vector3.zero;

        // Check current lateral speed
        Vector3 vLat = Utilities.GetLateralVector(velocity);
        if (TheCube.instance != null && TheCube.instance.activePowerColor == TheCube.iceColor && vLat.magnitude > 0.5f * maxWalkingSpeed)
        {
            return;
        }

        if (!LateralMovementKeysArePressed())
        {
            velocity.x = 0;
            velocity.z = 0;
            return;
        }
        
        // Calculate max lateral velocity as influenced by running and fast power color
        float additionalRunningFactor = Input.GetKey(runKey) ? runningFactor : 1f;
        float additionalPowerColorFactor = cc.powerColor == ColorCheckPlayer.fastColor ? 3f : 1f;
        float maxSpeed = maxWalkingSpeed * additionalRunningFactor * additionalPowerColorFactor;
        
        // Notes on accel vs deccel: There's a 1 percent difference in speed deviation to help control velocity decceleration. Otherwise it would ocilate between 0 and max speed until the 100000th decimal place or whatever its precision is and that could lead to crazyness in velocity dependent processes like the cube being left behind with player.

        Vector3 vCur;
        // Accelerate case
        if (vLat.magnitude < 1.01f * maxSpeed)
        {
            vCur = (vLat.magnitude + lateralAcceleration * Time.unscaledDeltaTime) * lateralMoveVector;
            
            // Clamp horizontal speed so it doesn't exceed max threshold
            if (vCur.magnitude > maxSpeed)
            {
                float factor = maxSpeed / vCur.magnitude;
                vCur.x *= factor;
                vCur.z *= factor;
            }
        }
        // Deccelerate case
        else
        {
            vCur = (vLat.magnitude - lateralDecceleration * Time.unscaledDeltaTime) * lateralMoveVector;

            // Clamp horizontal speed so it's not below max
            if (vCur.magnitude < maxSpeed)
            {
                float factor = maxSpeed / vCur.magnitude;
                vCur.x *= factor;
                vCur.z *= factor;
            }
        }

        // Check if player has stopped running (else it would get stuck at 2 * maxWalkingSpeed)
        if (Input.GetKeyUp(runKey)
            && maxWalkingSpeed < vCur.magnitude
            && vCur.magnitude <= runningFactor * maxWalkingSpeed)
        {
            float factor = maxWalkingSpeed / vCur.magnitude;
            vCur.x *= factor;
            vCur.z *= factor;
        }

        // Update lateral velocity
        velocity.x = vCur.x;
        velocity.z = vCur.z;
    }

    // Check if gravity is inverted
    public bool GravityIsInverted()
    {
        return currentGravityState == GravityState.INVERTED || currentGravityState == GravityState.GOING_TO_INVERTED;
    }

    // Process vertical movement
    private void VerticalMovement()
    {
        // Check rebound behavior
        if (TheCube.instance != null && TheCube.instance.activePowerColor == TheCube.bounceColor)
        {
            // Check if player has landed
            if (GroundCheck.instance.isGrounded
                && !GroundCheck.instance.wasGrounded
                && !Input.GetKey(KeyCode.LeftControl)) //can't bounce if crouching
            {
                // Rebound
                float difPosition = transform.position.y - prevVerticalPosition;
                float vImpact = Mathf.Abs(prevVerticalSpeed * prevVerticalSpeed + 2 * Physics.gravity.y * difPosition);
                vImpact = Mathf.Sqrt(vImpact);

                velocity.y = playerGravityFactor * vImpact;
                return;
            }

            // Check if player has collided with the ceiling (or floor), if gravity is inverted
            if (GroundCheck.instance.CheckCeiling())
            {
                velocity.y = -playerGravityFactor * Mathf.Abs(velocity.y);
                return;
            }
        }
        prevVerticalSpeed = velocity.y;
        prevVerticalPosition = transform.position.y;

        // Check grounded status
        if (GroundCheck.instance.isGrounded)
        {
            // Reset vertical velocity
            velocity.y = 0;
            // Jumping
            if (Input.GetButtonDown("Jump"))
            {
                if (!DeathManager.instance.JumpAllowed())
                {
                    AudioManager.instance.PlaySound("jump-forbidden");
                    OnJumpForbidden();
                }
                else
                {
                    DeathManager.instance.health -= DeathManager.jumpCost;
                    velocity.y = JumpSpeed();
                    GroundCheck.instance.isGrounded = false;
                }
            }
        }
        else
        {
            // Check if player has collided with the ceiling, if gravity is inverted
            if (GroundCheck.instance.CheckCeiling())
            {
                if (GravityIsInverted())
                {
                    velocity.y = Mathf.Max(0, velocity.y);
                }
                else
                {
                    velocity.y = Mathf.Min(0, velocity.y);
                }
            }

            // Player is in mid-air
            ApplyGravity();
        }
    }

    // Calculates the speed needed to jump to a desired height
    public float JumpSpeed()
    {
        return playerGravityFactor * (cc.powerColor == ColorCheckPlayer.highJumpColor ? jumpSpeed * 4 : jumpSpeed);
    }

    // Adds speed to the player's velocity in the direction of the effective gravity
    private void ApplyGravity()
    {
        velocity += playerGravityFactor * Physics.gravity * Time.unscaledDeltaTime;
    }

    // Process collisions
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        // Push Cube
        if (hit.gameObject.CompareTag("TheCube"))
        {
            if (!CubeController.instance.IsHeld())
            {
                CubeController.instance.ApplyPush(velocity.magnitude * hit.moveDirection.normalized);
            }
            return;
        }

        // Bounce off walls when plugged to the ice cube
        if ((controller.collisionFlags & CollisionFlags.Sides) != 0)
        {
            if (TheCube.instance != null && TheCube.instance.activePowerColor == TheCube.iceColor)
            {
                // No bounce on steps, yet slide against them
                if (Math.Abs(hit.point.y - transform.position.y) > controller.height / 2f - 0.3f)
                {
                    Debug.DrawLine(transform.position, hit.point, Color.yellow, 4f);
                    return;
                }

                Debug.DrawLine(transform.position, hit.point, Color.cyan, 4f);

                // Bounce off wall
                Vector3 vHor = Utilities.GetLateralVector(velocity);
                Vector3 normalHor = Utilities.GetLateralVector(hit.normal);

                Debug.DrawRay(hit.point, vHor, Color.red, 5f);
                Debug.DrawRay(hit.point, normalHor.normalized, Color.blue, 5f);

                velocity = Vector3.up * velocity.y + Vector3.Reflect(vHor, normalHor.normalized);
                
                Debug.DrawRay(hit.point, velocity, Color.green, 5f);
            }
        }

        // Slide along walls
        if (!GroundCheck.instance.isGrounded && (controller.collisionFlags & CollisionFlags.Sides) != 0)
        {
            // Calculate lateral speed and lateral normal vectors
            Vector3 vHor = Utilities.GetLateralVector(velocity);
            Vector3 normalHor = Utilities.GetLateralVector(hit.normal);

            // Get direction of movement parallel to wall
            Vector3 tangentHor = new Vector3(normalHor.z, normalHor.y, -normalHor.x);
            Vector3 vProjected = Vector3.Project(vHor, tangentHor.normalized);

            // New velocity is combination of forward motion and a little bit of wall normal to help detect steps (if any), vertical velocity remains unchanged
            velocity = Vector3.up * velocity.y + vProjected + 0.01f * normalHor.normalized;
        }
    }

    // Updates the vertical position of the player
    private void UpdateControllerPosition()
    {
        Vector3 moveVector = (velocity + velocityAirBonus) * Time.unscaledDeltaTime;
        // Directly calling Move() with 0 speed will result in lateral moving platforms vibrating the player
        if (moveVector == Vector3.zero)
        {
            controller.Move(Vector3.up * 0.01f);
            controller.Move(Vector3.down * 0.01f);
            return;
        }

        controller.Move(moveVector);
    }
    
    private void OnTriggerEnter(Collider hit)
    {
        // Check level completion
        if (hit.gameObject.CompareTag("Finish") && Time.timeSinceLevelLoad > 3)
        {
            Debug.LogFormat("<b>Trigger Exit!!!</b>");
            OnLevelCompletion();
        }
    }

    // Gets the color of the last power button stepped on by the player
    public PowerColor GetCurrentPowerColor()
    {
        return cc.powerColor;
    }
}

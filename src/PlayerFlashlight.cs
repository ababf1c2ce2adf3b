/*
 * Runs the player's flashlight as two state machines. The battery fills at once while the player
 * is grounded on the light colour, drains over durationDischarge once the player leaves that
 * colour or goes airborne, and dies at once on the no-battery colour. The position is swung by the
 * middle mouse button between pointing at the floor, parented to the player, and pointing forward,
 * parented to the camera. Each drain or swing runs in one tracked coroutine that is stopped before
 * a new one starts.
 */
using System;
using System.Collections;
using JSAM;
using UnityEngine;

public class PlayerFlashlight : MonoBehaviour
{
    public enum BatteryState
    {
        ON,
        DISCHARGING,
        OFF,
        CHARGING
    }
    
    public enum PositionState
    {
        UP,
        GOING_DOWN,
        DOWN,
        GOING_UP
    }
    /// <summary>
    /// Empty default handlers let the events fire with no listeners. OnLevelChange carries the
    /// battery level, from 0 to 1, on every change.
    /// </summary>
    public static event Action OnFlashlightTurnOn = ()=>{};
    public static event Action OnFlashlightTurnOff = ()=>{};
    public static event Action<float> OnLevelChange = (float a)=>{};

    public static KeyCode magentaKeyCode = KeyCode.Mouse2;
    
    public static PlayerFlashlight instance;

    public BatteryState currentBatteryState;
    public PositionState currentPositionState;

    public Transform playerTransform;
    public Transform cameraTransform;

    public float durationDischarge;
    public float moveAngularSpeed;
    public float maxLightAngle;
    public float minLightAngle;

    /// <summary>
    /// The light source that gameObject suplies to its surroundings.
    /// </summary>
    private Light lightSource;
    /// <summary>
    /// The ColorCheck of the player object.
    /// </summary>
    public ColorCheck cc;
    
    
    private float maxIntensity;
    
    private Coroutine batteryCoroutine;
    private Coroutine moveCoroutine;
    
    private float currentBatteryLevel;
    private float angleWhenPointingDown = 75f;

    /// <summary>
    /// True while the flashlight points at the floor, or is turning toward it, and the battery is
    /// not OFF, including while it drains. ColorCheckPlayer reads this to treat the floor as white.
    /// </summary>
    public bool LightOnFeets()
    {
        return (currentPositionState == PositionState.DOWN || currentPositionState == PositionState.GOING_DOWN) && 
               currentBatteryState != BatteryState.OFF;
    }
    
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Too many instances of PlayerFlashlight. Destroyed last created instance.");
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        
        lightSource = GetComponent<Light>();
        // The intensity set on the Light in the scene is kept as the full-on value, because
        // TurnLightOff sets it to zero.
        maxIntensity = lightSource.intensity;
    }

    private void Start()
    {
        SubscribeToEvents();

        // Starts with the battery off and the flashlight already pointing 75 degrees down from the
        // player, with no animation.
        currentBatteryState = BatteryState.OFF; 
        TurnLightOff();
        
        SetParentToPlayer();
        currentPositionState = PositionState.DOWN;
        transform.localRotation = Quaternion.Euler(angleWhenPointingDown,0,0);
    }

    /// <summary>
    /// Calculates the angle which is representative of the ligh cone size - the bigger the angle, the bigger the light cone.
    /// </summary>
    /// <param name="rotation">The rotation of the current Transform</param>
    /// <returns>The new angle</returns>
    private float CalculateSpotAngle(float rotation)
    {
        // A pitch past 90 degrees gives the narrowest cone. Otherwise the pitch is capped at 60
        // and scaled against 75. With minLightAngle 30 and maxLightAngle 80, a pitch of 30 gives
        // 30 + 50 * 0.4 = 50, and any pitch from 60 to 90 gives 70.
        rotation = Mathf.Abs(rotation);

        rotation = Utilities.NormalizeAngle(rotation);

        if (rotation > 90)
            return minLightAngle;
        rotation = Mathf.Min(rotation, 60f);
        return minLightAngle + (maxLightAngle - minLightAngle) * (rotation / angleWhenPointingDown);
    } 

    void Update()
    {
        if (MySceneManager.IsPausedOrSlowed())
            return;
                
        lightSource.spotAngle = CalculateSpotAngle(transform.rotation.eulerAngles.x);
        
        /*Turns On the flashlight*/
        if ((currentBatteryState == BatteryState.OFF || currentBatteryState == BatteryState.DISCHARGING)
            && cc.powerColor == ColorCheckPlayer.lightColor && GroundCheck.instance.isGrounded)
        {
            // Only a switch-on from OFF plays the sound and swings the flashlight down. Resuming
            // from DISCHARGING just stops the drain and refills the battery.
            if (currentBatteryState == BatteryState.OFF)
            {
                AudioManager.instance.PlaySound("flashlight");
                if (moveCoroutine != null)
                {
                    StopCoroutine(moveCoroutine);
                }

                currentPositionState = PositionState.GOING_DOWN;
                moveCoroutine = StartCoroutine(MoveFlashlightDown());
            }
            TurnLightOn();     
            // CHARGING lasts only until ChargeBattery runs below, which sets the level to 1 and
            // the state to ON.
            currentBatteryState = BatteryState.CHARGING;
            if (batteryCoroutine != null)
            {
                StopCoroutine(batteryCoroutine);
            }
            ChargeBattery();
        }

        /*Turns off the flashlight*/
        if ((currentBatteryState == BatteryState.ON || currentBatteryState == BatteryState.CHARGING) &&
            (cc.powerColor != PowerColor.MAGENTA || !GroundCheck.instance.isGrounded))
        {
            currentBatteryState = BatteryState.DISCHARGING;
            if (batteryCoroutine != null)
            {
                StopCoroutine(batteryCoroutine);
            }

            batteryCoroutine = StartCoroutine(DischargeBattery());
        }

        // Standing on the no-battery colour cuts the light at once from any state. Any drain stops
        // where it is, and the level is not reset here.
        if (currentBatteryState != BatteryState.OFF && cc.powerColor == ColorCheckPlayer.noBatteryColor && GroundCheck.instance.isGrounded)
        {
            currentBatteryState = BatteryState.OFF;
            if(batteryCoroutine != null)
                StopCoroutine(batteryCoroutine);
            TurnLightOff();
        }

        /*Changes the flashlights position*/
        if (Input.GetKeyDown(magentaKeyCode))
        {
            // Pressing again mid-swing reverses it, starting from the current rotation.
            if (currentPositionState == PositionState.UP || currentPositionState == PositionState.GOING_UP)
            {
                currentPositionState = PositionState.GOING_DOWN;
                if (moveCoroutine != null)
                {
                    StopCoroutine(moveCoroutine);
                }
                moveCoroutine = StartCoroutine(MoveFlashlightDown());
            }
            else if(currentPositionState == PositionState.DOWN || currentPositionState == PositionState.GOING_DOWN)
            {
                currentPositionState = PositionState.GOING_UP;
                if (moveCoroutine != null)
                {
                    StopCoroutine(moveCoroutine);
                }
                moveCoroutine = StartCoroutine(MoveFlashlightUp());
            }
        }
    }

    private IEnumerator DischargeBattery()
    {
        // Drains at 1/durationDischarge per second. With durationDischarge 4, a full battery
        // empties in 4 seconds, then the state becomes OFF and the light goes dark.
        yield return ChangeBatteryLevel(0, -1 / durationDischarge);
        currentBatteryState = BatteryState.OFF;
        TurnLightOff();
    }
    
    private void ChargeBattery()
    {
        SetBatteryLevel(1);   
        currentBatteryState = BatteryState.ON;
    }

    /// <summary>
    /// Creates a movement on a line from currentBatteryLevel to finalBatteryLevel
    /// </summary>
    /// <param name="finalBatteryLevel">value from [0,1] next to which we want to stop</param>
    /// <param name="speed">stepSize</param>
    private IEnumerator ChangeBatteryLevel(float finalBatteryLevel, float speed)
    {
        float sign = Mathf.Sign(speed);

        float level = currentBatteryLevel;
        // The sign of speed picks the direction. If the level is already past the target, the loop
        // is skipped and the level snaps to it.
        while (sign * level < sign * finalBatteryLevel)
        {
            // Pausing halts the drain, but slow motion only slows it through the slowed delta
            // time. The movement coroutines, by contrast, stop while slowed.
            if (MySceneManager.IsPaused())
            {
                yield return null;
                continue;
            }
              
            SetBatteryLevel(level);
            yield return null;
            level += speed * MySceneManager.GetUnscaledAndSlowedDeltaTime();
        }
        
        SetBatteryLevel(finalBatteryLevel);
    }

    private void SetBatteryLevel(float newLevel)
    {
        currentBatteryLevel = newLevel;
        OnLevelChange(newLevel);
    }

    /// <summary>
    /// Turns the light off and calls the event;
    /// </summary>
    public void TurnLightOff()
    {
        lightSource.intensity = 0;
        OnFlashlightTurnOff();
    }
    
    /// <summary>
    ///  Turns the light on calls the event;
    /// </summary>
    private void TurnLightOn()
    {
        lightSource.intensity = maxIntensity;
        OnFlashlightTurnOn();
    }
    
    /// <summary>
    /// Coroutine that parents transform to the camera and rotates it in front of the players eyes
    /// </summary>
    private IEnumerator MoveFlashlightUp()
    {
        SetParentToMainCamera();
        yield return MoveFlashlight(Quaternion.Euler(0,0,0));
        currentPositionState = PositionState.UP; 
    }

    /// <summary>
    /// Coroutine that parents transform to the player and rotates it to the floor in front of you
    /// </summary>
    private IEnumerator MoveFlashlightDown()
    {
        SetParentToPlayer();
        yield return MoveFlashlight(Quaternion.Euler(angleWhenPointingDown,0,0));
        currentPositionState = PositionState.DOWN;
    }

    private IEnumerator MoveFlashlight(Quaternion targetQuaternion)
    {
        // Turns at moveAngularSpeed degrees per unscaled second and snaps once within 5 degrees.
        // At 150 degrees per second, a 75 degree swing stops looping after about 0.47 seconds.
        float angle = Quaternion.Angle(transform.localRotation, targetQuaternion);
        while (angle > 5f)
        {
            if (MySceneManager.IsPausedOrSlowed())
            {
                yield return null;
                continue;
            }
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation,
                                                               targetQuaternion,
                                                               moveAngularSpeed * Time.unscaledDeltaTime);
            yield return null;
            angle = Quaternion.Angle(transform.localRotation, targetQuaternion);
        }
        transform.localRotation = targetQuaternion;
    }

    private void SetFlashlightAngle(float newAngle)
    {
        transform.localEulerAngles = Vector3.right * newAngle;
    }
    
    private void SetParentToPlayer()
    {
        // The world pose is kept when reparenting, so the swing starts from where the flashlight
        // currently points relative to its new parent.
        transform.SetParent(playerTransform, true);
    }

    private void SetParentToMainCamera()
    {
        transform.SetParent(cameraTransform, true);
    }

    private void SetToCorrectParent()
    {
        if (currentPositionState == PositionState.UP || currentPositionState == PositionState.GOING_UP)
        {
            SetParentToMainCamera();
            return;
        }

        SetParentToPlayer();
    }
    
    private void SubscribeToEvents()
    {
        // Entering top view ties the flashlight to the player rather than the camera. Back in game
        // view, the parent again follows the position state.
        CameraMovementTopView.OnTopViewEnter += SetParentToPlayer;
        CameraMovementTopView.OnGameViewEnter += SetToCorrectParent;
    }

    private void UnsubscribeFromEvents()
    {
        CameraMovementTopView.OnTopViewEnter -= SetParentToPlayer;
        CameraMovementTopView.OnGameViewEnter -= SetToCorrectParent;
    }
    
    private void OnDestroy()
    {
        UnsubscribeFromEvents();
    }
}

/*
 * A two-position breaker driving one LogicalOutput, optionally after a delay. A click on its
 * Device, or a scheduled automatic call, moves the arm at once. When delay is positive it then
 * waits while a timer needle sweeps, until the delay ends or the player clicks again. Either way
 * the output is then set to 1 or 0 and told via AfterDelay. FollowOutput resyncs the arm and state
 * from the output's value, so the output's State is the shared truth.
 */
using UnityEngine;

public class Breaker : LogicalInput
{
    /// <summary>
    /// Seconds between the click and the output change; zero or less switches immediately.
    /// </summary>
    public float delay;
    public LogicalOutput logicalOutput;
    private enum State
    {
        ON,
        DELAY_TOWARDS_OFF,
        OFF,
        DELAY_TOWARDS_ON
    };

    /// <summary>
    /// The two DELAY states mean the arm has moved but the output still holds its old value.
    /// </summary>
    private State currentState;
    private Transform armWrapper;
    private Transform timer;
    private AudioSource audioActivation;
    private AudioSource audioDelay;
    private AudioSource audioTimerStart;

    /// <summary>
    /// Holds Infinity whenever no wait is running; BeforeDelay stamps the real click time.
    /// </summary>
    private float timeClicked;
    private Device device;

    private Vector3 closedAngle = new Vector3(-30, 0, 0);
    private Vector3 openedAngle = new Vector3(30, 0, 0);
    /// <summary>
    /// Seconds after Start at which Activate runs once by itself; zero or less, as in the -1
    /// default, disables it.
    /// </summary>
    public float automaticOpenAfter = -1f;

    /// <summary>
    /// A missing output is reported as a scene design error here rather than as a null reference
    /// later.
    /// </summary>
    public override void AddToOutput()
    {
        if (logicalOutput == null)
        {
            throw new InvalidSceneDesignException(typeof(Breaker).Name +
                " '" + gameObject.name + "' needs a logicalOutput");
        }
        logicalOutput.AddInput(this);
    }

    void Awake()
    {
        audioActivation = transform.Find("Body/Sounds/SoundActivation")
            .gameObject.GetComponent<AudioSource>();
        audioDelay = transform.Find("Body/Sounds/SoundDelay")
            .gameObject.GetComponent<AudioSource>();
        audioTimerStart = transform.Find("Body/Sounds/SoundTimerStart")
            .gameObject.GetComponent<AudioSource>();
        armWrapper = transform.Find("Body/ArmWrapper");
        timer = transform.Find("Body/Timer");
        device  = GetComponentInChildren<Device>();
        timeClicked = Mathf.Infinity;
    }

    void Start ()
    {
        // 90 degrees is the needle's idle position; a wait sweeps it from -90 up to 90.
        ChangeTimerRotation(90);
        if (automaticOpenAfter > 0)
        {
            Invoke("Activate", automaticOpenAfter);
        }
	}

    void Update ()
    {
        if (device.CheckSelectionOnKeyUp())
        {
            Activate();
        }
        if (currentState == State.DELAY_TOWARDS_ON
            || currentState == State.DELAY_TOWARDS_OFF)
        {
            // Elapsed time since the click that started the wait.
            float timeSpentWaiting = Time.time - timeClicked;
            // Once the wait passes delay, Activate takes the DELAY case and completes the switch.
            if (timeSpentWaiting > delay)
            {
                Activate();
            }
            else
            {
                // With delay 2 and 0.5 s elapsed, the needle sits at -90 + 0.25 * 180 = -45
                // degrees.
                ChangeTimerRotation(-90f + Mathf.Max(timeSpentWaiting, 0f) / delay * 180f);
            }
        }
    }

    private void ChangeTimerRotation(float newRotation)
    {
        // An inactive timer object is left alone, so breakers without a visible needle still work.
        if (timer.gameObject.activeSelf)
        {
            timer.localEulerAngles = new Vector3(newRotation, 0f, 0f);
        }
    }

    /// <summary>
    /// Stops the delay sound, clears any wait and snaps the arm to the output's value, with above
    /// 0.5 counting as on. A wait in progress is abandoned because the state leaves DELAY.
    /// </summary>
    public override void FollowOutput()
    {
        audioDelay.Stop();
        timeClicked = Mathf.Infinity;
        ChangeTimerRotation(90);
        if (logicalOutput.State > 0.5f)
        {
            OpenBreakerArm();
            currentState = State.ON;
        }
        else
        {
            CloseBreakerArm();
            currentState = State.OFF;
        }
    }

    /// <summary>
    /// From ON or OFF the arm moves now and the output changes only after delay. In a DELAY state,
    /// a second click or the end of the delay applies the change at once.
    /// </summary>
    public override void Activate()
    {
        switch (currentState)
        {
            case State.ON:
                // BeforeDelay runs even with zero delay, so the sounds and OnClick happen in both
                // cases.
                BeforeDelay();                
                CloseBreakerArm();
                if (delay > 0)
                {
                    currentState = State.DELAY_TOWARDS_OFF;
                }
                else
                {
                    TurnOff();
                }
                break;

            case State.OFF:
                BeforeDelay();
                OpenBreakerArm();
                if (delay > 0)
                {
                    currentState = State.DELAY_TOWARDS_ON;
                }
                else
                {
                    TurnOn();
                }
                break;

            case State.DELAY_TOWARDS_ON:
                // Marks that the waiting period has ended.
                audioTimerStart.Play();
                TurnOn();
                break;

             case State.DELAY_TOWARDS_OFF:
                audioTimerStart.Play();
                TurnOff();
                break;

        }
    }

    private void TurnOn()
    {
        // TurnOn and TurnOff set State before AfterDelay, so the output is notified with the new
        // value.
        logicalOutput.State = 1f;
        logicalOutput.AfterDelay();
    }

    private void TurnOff()
    {
        logicalOutput.State = 0f;
        logicalOutput.AfterDelay();
    }

    /// <summary>
    /// Starts a wait: plays the click and delay sounds, resets the needle to -90, stamps the click
    /// time and calls the output's OnClick.
    /// </summary>
    private void BeforeDelay()
    {
        audioActivation.Play();
        audioDelay.Play();
        ChangeTimerRotation(-90);
        timeClicked = Time.time;
        logicalOutput.OnClick();
    }

    private void CloseBreakerArm()
    {
        armWrapper.localEulerAngles = closedAngle;
    }

    private void OpenBreakerArm()
    {
        armWrapper.localEulerAngles = openedAngle;
    }
}

/*
 * A countdown switch for one LogicalOutput. A click toggles the output. While the output is on,
 * the knob sweeps from -90 to 90 degrees over seconds, and then the output is set back to 0.
 * FollowOutput stamps the start time when it sees the output on, and backdates it when it sees the
 * output off.
 */
using UnityEngine;

public class Timer : LogicalInput
{
    public float seconds;
    public LogicalOutput logicalOutput;

    private AudioSource audioStart;
    private AudioSource audioDuring;
    private Transform knob;
    private float timeClicked;
    private Device device;

    public override void AddToOutput()
    {
        if (logicalOutput == null)
        {
            throw new InvalidSceneDesignException(typeof(Timer).Name +
                " '" + gameObject.name + "' needs a logicalOutput");
        }
        logicalOutput.AddInput(this);
    }

    void Awake()
    {
        audioStart = transform.Find("Body/Sounds/SoundStart")
            .gameObject.GetComponent<AudioSource>();
        audioDuring = transform.Find("Body/Sounds/SoundDuring")
            .gameObject.GetComponent<AudioSource>();
        knob = transform.Find("Body/ArmWrapper");
        device  = GetComponentInChildren<Device>();
        // A start time of zero means an output that is on without FollowOutput having run counts
        // from the start of play.
        timeClicked = 0f;
    }

    void Update ()
    {
        if (device.CheckSelectionOnKeyUp())
        {
            Activate();
        }
        if (logicalOutput.State > 0.5f)
        {
            float timePassed = Time.time - timeClicked;
            if (timePassed > seconds)
            {
                // Expiry sets the output to 0 and notifies it the same way a click does.
                logicalOutput.State = 0f;
                logicalOutput.OnClick();
                logicalOutput.AfterDelay();
            }
            else
            {
                // With seconds 10 and 2.5 s passed, the knob is at -90 + 0.25 * 180 = -45 degrees.
                knob.localEulerAngles = new Vector3(-90f + timePassed / seconds * 180f, 0f, 0f);
            }
        }
	}

    public override void FollowOutput()
    {
        if (logicalOutput.State > 0.5f)
        {
            timeClicked = Time.time;
            audioDuring.Play();
            knob.localEulerAngles = new Vector3(-90f, 0f, 0f);
        }
        else
        {
            // Backdating by seconds marks the countdown as already expired.
            timeClicked = Time.time - seconds;
            audioDuring.Stop();
            knob.localEulerAngles = new Vector3(90f, 0f, 0f);
        }
    }

    public override void Activate()
    {
        audioStart.Play();
        // A click while the timer runs switches the output off early.
        logicalOutput.State = logicalOutput.State > 0.5f ? 0f : 1f;
        logicalOutput.OnClick();
        logicalOutput.AfterDelay();
    }
}

/*
 * A momentary push button. Each release-click flips every output in logicalOutputs between 0 and
 * 1. Its pusher model follows whether the Device is currently held. It registers with no output
 * and ignores FollowOutput, so changes made elsewhere never move it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Button : LogicalInput
{
    public LogicalOutputGroupUncoordinated group;
    public List<LogicalOutput> logicalOutputs;
    private AudioSource audioActivation;
    private Transform pusher;
    private bool wasPushed;
    private Device device;
    private float positionAtRest = -1f;
    private float positionWhenPushed = -0.7f;
    public float youAreHerePosition = -1f;

    /// <summary>
    /// Empty on purpose: the button does not attach to its outputs as an input.
    /// </summary>
    public override void AddToOutput(){ }

	void Awake ()
	{
		audioActivation = transform.Find("Body/Sounds/SoundActivation")
            .gameObject.GetComponent<AudioSource>();
        pusher = transform.Find("Body/Pusher");
        device = GetComponentInChildren<Device>();
        pusher.localPosition = new Vector3(positionAtRest, 0.6f, 0f);
	}
    public override void FollowOutput() { }

    void Update()
    {
        if (device.CheckSelectionOnKeyUp())
        {
            Activate();
        }
        // wasPushed makes the pusher move only on a change of hold state rather than every frame.
        bool click = device.CheckCurrentlyClicked();
        if (click && !wasPushed)
        {
            pusher.localPosition = new Vector3(positionWhenPushed, 0.6f, 0f);
            wasPushed = true;
        }
        if (!click && wasPushed)
        {
            pusher.localPosition = new Vector3(positionAtRest, 0.6f, 0f);
            wasPushed = false;
        }
    }

    public override void Activate()
    {
        audioActivation.Play();

        // Every entry must be a LogicalOutputSingle, because the foreach casts each element and
        // throws on any other kind.
        foreach (LogicalOutputSingle logicalOutput in logicalOutputs)
        {
            // Above 0.5 counts as on, so 0.7 flips to 0 and 0.3 flips to 1.
            logicalOutput.State = logicalOutput.State > 0.5f ? 0f : 1f;
            logicalOutput.OnClick();
            logicalOutput.AfterDelay();
        }
        
    }
}

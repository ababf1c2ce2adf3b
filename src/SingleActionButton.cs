/*
 * A one-shot button. The first release-click on its Device presses the pusher, plays a sound and
 * runs the attached GameScript. It then turns off highlighting and ignores further clicks. It has
 * no output, so AddToOutput and FollowOutput do nothing.
 */
using UnityEngine;

public class SingleActionButton : LogicalInput
{
    public GameScript gameScript;
    private AudioSource audioActivation;
    private Transform pusher;
    private bool wasPushed;
    private Device device;
    private float positionAtRest = -1f;
    private float positionWhenPushed = -0.7f;

    public override void AddToOutput(){ }

	void Awake ()
	{
        // Checked in Awake so that a scene without a GameScript fails at load, not on the first
        // click.
        if (gameScript == null)
        {
            throw new InvalidSceneDesignException(typeof(SingleActionButton).Name +
                " '" + gameObject.name + "' needs a " + typeof(GameScript).Name + " object");
        }
        audioActivation = transform.Find("Body/Sounds/SoundActivation")
            .gameObject.GetComponent<AudioSource>();
        pusher = transform.Find("Body/Pusher");
        device = GetComponentInChildren<Device>();
        pusher.localPosition = new Vector3(positionAtRest, 0f, 0f);
	}

	void Start ()
	{
		
	}
    public override void FollowOutput() { }

    void Update()
    {
        // wasPushed latches after one use, and nothing resets the pusher to its rest position.
        if (!wasPushed && device.CheckSelectionOnKeyUp())
        {
            Activate();
            device.DisableHighlighting();
            wasPushed = true;
        }
        
    }

    public override void Activate()
    {
        pusher.localPosition = new Vector3(positionWhenPushed, 0f, 0f);

        audioActivation.Play();

        gameScript.Run();
    }
}

/*
 * Turns mouse motion into a first-person look. Vertical mouse movement pitches this camera between
 * -60 and 60 degrees, and horizontal movement yaws the player body. One static instance is kept,
 * and a static lock flag stops input from being applied while it is set. Top-view and menu events
 * flip that flag. Start clears the lock (unless the top view is showing) and subscribes to those
 * events, and OnDestroy removes the subscriptions.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    public static CameraMovement instance;
    /// <summary>
    /// Static so that the static LockCamera and UnlockCamera event handlers can set it without an
    /// instance.
    /// </summary>
    static bool lockCamera = false;

    public float mouseSensitivity;

    public Transform playerBody;

    private float cameraRotation = 0;

    private void Awake()
    {
        // A later instance destroys its own game object and returns before assigning instance, so
        // the first one stays registered.
        if (instance != null)
        {
            Debug.LogError("Too many instances of CameraMovement. Destroyed last created instance.");
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    void Start()
    {
        UnlockCamera();
        SubscribeToEvents();
    }

    public static void UnlockCamera()
    {
        // Closing the menu keeps the camera locked while the top view shows.
        lockCamera = CameraMovementTopView.TopViewIsShowing();
    }
    public static void LockCamera()
    {
        lockCamera = true;
    }
    private void Update()
    {
        // While the scene is paused or slowed, look input is ignored entirely.
        if (MySceneManager.IsPausedOrSlowed())
        {
            return;
        }

        if (!lockCamera)
        {
            float mouseXInput = Input.GetAxis("Mouse X") * mouseSensitivity;
            float mouseYInput = Input.GetAxis("Mouse Y") * mouseSensitivity;

            // Subtracted, so positive Mouse Y lowers the pitch. For example, at -55 an input of 10
            // gives -65, which the clamp raises to -60.
            cameraRotation -= mouseYInput;
            cameraRotation = Mathf.Clamp(cameraRotation, -60, 60);
            transform.localRotation = Quaternion.Euler(cameraRotation, 0, 0);

            // Yaw goes to playerBody and not to this transform, so this transform's local rotation
            // holds pitch only.
            playerBody.Rotate(Vector3.up * mouseXInput);
        }
    }

    private void SubscribeToEvents()
    {
        CameraMovementTopView.OnTopViewEnter += LockCamera;
        CameraMovementTopView.OnGameViewEnter += UnlockCamera;
        Menu.OnMenuEnter += LockCamera;
        Menu.OnMenuExit += UnlockCamera;
    }
    private void UnsubscribeFromEvents()
    {
        CameraMovementTopView.OnTopViewEnter -= LockCamera;
        CameraMovementTopView.OnGameViewEnter -= UnlockCamera;
        Menu.OnMenuEnter -= LockCamera;
        Menu.OnMenuExit -= UnlockCamera;
    }
    private void OnDestroy()
    {
        UnsubscribeFromEvents();
    }

}

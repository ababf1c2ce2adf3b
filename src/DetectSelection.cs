/*
 * Casts a ray from the main camera each frame and records, as instance ids, which object on the
 * device layers is hovered, which is held under the left mouse button, and which was last pressed
 * or released. Other scripts read these ids and reset the latched press and release ids with the
 * Clear methods. This object's own instance id stands for nothing selected.
 */
using System;
using UnityEngine;

public class DetectSelection : MonoBehaviour
{
    /// <summary>
    /// Unique instance of DetectSelection.
    /// </summary>
    public static DetectSelection instance;
    /// <summary>
    /// Maximal distance from which the player can select a device.
    /// </summary>
    public float minimumDistance;
   
    /// <summary>
    /// Id of the device selected during KEY_UP.
    /// </summary>
    [NonSerialized]
    public int lastSelectedOnKeyUpId;
    /// <summary>
    /// Id of the device selected during KEY_DOWN.
    /// </summary>
    [NonSerialized] 
    public int lastSelectedOnKeyDownId;
    /// <summary>
    /// Id of the device hovered by the player.
    /// </summary>
    [NonSerialized]
    public int hoveredId;
    /// <summary>
    /// Id of the device clicked by the player.
    /// </summary>
    [NonSerialized]
    public int currentlyClickedId;

    public LayerMask deviceMask;
    
    private const KeyCode triggerKey = KeyCode.Mouse0;
    private RaycastHit hitInfo;
    private ColorCheck cc;
    private int nullInstanceId;
    
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Too many instances of DetectSelection. Destroyed last created instance.");
            Destroy(gameObject);
            return;
        }
        else
        {
            instance = this;
        }
        cc = transform.GetComponent<ColorCheck>();
        // Its own instance id serves as the empty value for every id field.
        nullInstanceId = gameObject.GetInstanceID();
    }

    void Start()
    {
        ClearLastSelectedOnKeyUp();
    }

    void Update()
    {
        // While paused or slowed, or while a cube is held, the method returns early and every id
        // keeps its value from the last processed frame.
        if (MySceneManager.IsPausedOrSlowed())
            return;
        
        if (CubeController.instance != null && CubeController.instance.IsHeld())
            return;
        
        hoveredId = CheckRaycastHit();
        // Reset every frame, so currentlyClickedId is set only while the button is held. The press
        // and release ids stay latched until a Clear call.
        currentlyClickedId = nullInstanceId;

        if (Input.GetKey(triggerKey))
        {
            currentlyClickedId = hoveredId;
        }

        if (Input.GetKeyUp(triggerKey))
        {
            lastSelectedOnKeyUpId = hoveredId;
        }

        if (Input.GetKeyDown(triggerKey))
        {
            lastSelectedOnKeyDownId = hoveredId;
        }
        
    }

    private int CheckRaycastHit()
    {
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hitInfo,
            minimumDistance, deviceMask))
        {
            return hitInfo.collider.gameObject.GetInstanceID();
        }
        
        return nullInstanceId;
    }

    /// <summary>
    /// The ray skips layers 17 and 13 and returns true only when the first hit is on layer 11. Any
    /// other first hit returns false, with hitInfo still filled.
    /// </summary>
    public bool CheckFloorRaycastHit(float maxDistance, out RaycastHit hitInfo)
    {
        if (Physics.Raycast(Camera.main.transform.position, Camera.main.transform.forward, out hitInfo,
                maxDistance,~((1 << 17) | (1 << 13))))
        {
            Debug.DrawLine(transform.position,hitInfo.point,Color.red,5.0f);
            if (hitInfo.collider.gameObject.layer == 11)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Sets selected device to nullId during KeyUp phase
    /// </summary>
    public void ClearLastSelectedOnKeyUp()
    {
        lastSelectedOnKeyUpId = nullInstanceId;
    }
    
    /// <summary>
    /// Sets selected device to nullId during KeyDown phase
    /// </summary>
    public void ClearLastSelectedOnKeyDown()
    {
        lastSelectedOnKeyDownId = nullInstanceId;
    }
}

using UnityEngine;

// Instantiates player prefab at a designated level playerStart position
public class PlayerSpawner : MonoBehaviour
{
    public GameObject playerPrefab;
    public Vector2 verticalBoundaries = new Vector2(-50, 50);
    
    void Awake()
    {
        // Instantiate and name object
        var instance = Instantiate(playerPrefab);
        instance.name = "Player";

        // Position object
        Transform playerStart;
        try
        {
            playerStart = GameObject.Find("PlayerStart").transform;
        }
        catch
        {
            throw new InvalidSceneDesignException("There needs to be a PlayerStart object in the scene");
        }
        CharacterController controller = instance.GetComponent<CharacterController>();
        instance.transform.position = playerStart.position + controller.skinWidth * Vector3.up;
        instance.transform.rotation = playerStart.rotation;
        
        // Communicate its falling boundaries to player
        PlayerMovement.verticalBoundaries = verticalBoundaries;
    }
}

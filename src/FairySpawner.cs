/*
 * Places the menu fairy relative to two scene markers, passes its spawn settings to the Fairy
 * class through static fields, then instantiates the prefab. A missing marker stops spawning with
 * a scene-design exception.
 */
using UnityEngine;

// Spawns the main menu fairy on level start
public class FairySpawner : MonoBehaviour
{
    public GameObject fairyPrefab;
    public float trajectoryMaxHeight;
    public float lateralSpeed;
    public bool startAtFinalPosition;

    void Awake()
    {
        // Get start position
        try
        {
            Transform playerStart = GameObject.Find("PlayerStart").transform;
            // Six units ahead of PlayerStart and one up; with PlayerStart at the origin facing +z,
            // the fairy starts at (0, 1, 6).
            Vector3 offset = 6f * playerStart.forward + 1f * Vector3.up;
            Fairy.startPosition = playerStart.position + offset;
        }
        catch
        {
            // GameObject.Find yields null for a missing object, so reading transform throws and
            // control lands here.
            throw new InvalidSceneDesignException("There needs to be a PlayerStart object in the scene");
        }

        // Get fly to position
        try
        {
            Fairy.finalPosition = GameObject.Find("FairyDestination").transform.position;
        }
        catch
        {
            throw new InvalidSceneDesignException("There needs to be a FairyDestination object in the scene");
        }

        // Instantiate
        GameObject fairyGameObject = Instantiate(fairyPrefab);
        fairyGameObject.name = "Fairy";

        // Setup fairy parameters
        Fairy.trajectoryMaxHeight = trajectoryMaxHeight;
        Fairy.lateralSpeed = lateralSpeed;
        Fairy.startAtFinalPosition = startAtFinalPosition;
    }
}

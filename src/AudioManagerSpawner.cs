using UnityEngine;

public class AudioManagerSpawner : MonoBehaviour
{
    public GameObject audioManagerPrefab;
    public string newSoundtrack;

    private static GameObject gameObjectInstance;

    // Called when instance is created
    void Awake()
    {
        // Spawn new audio manager, if none was yet instantiated
        if (AudioManager.instance == null)
        {
            gameObjectInstance = Instantiate(audioManagerPrefab);
            gameObjectInstance.name = "AudioManager";
            DontDestroyOnLoad(gameObjectInstance);
        }
        else
        {
            gameObjectInstance = AudioManager.instance.gameObject;
        }
    }
    
    void Start()
    {
        AudioManager.instance.PlaySoundtrack(newSoundtrack);
    }

    // Usually called by main menu to take over music control
    public static void DestroyAudioManager()
    {
        Destroy(gameObjectInstance);
    }

}

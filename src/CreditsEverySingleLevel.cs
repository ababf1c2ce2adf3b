using UnityEngine;

// This object is associated with a secret signature of the game creator.
// It appears in the credits level, and it motivates the player to complete the game.
public class CreditsEverySingleLevel : MonoBehaviour
{
    public GameObject text;
    
    private void Start()
    {
        LevelNodeStar[] allLevels = GetComponentsInChildren<LevelNodeStar>();
        foreach (LevelNodeStar level in allLevels)
        {
            if (!level.IsCompleted())
            {
                text.SetActive(false);
                return;
            }
        }
        text.SetActive(true);
    }
}

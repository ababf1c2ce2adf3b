using UnityEngine;

// For the outline in the scene view only

public class LevelConnector : MonoBehaviour {

    public LevelNode levelFrom;
    public LevelNode levelTo;
}

using UnityEngine;

public class FollowTheCube : MonoBehaviour
{

    // This script allows exit trigger particles to move following TheCube instead of following the Exit.

    public Transform cubeTransform; //(Cube where particles are following, it's normally set in Awake by ExitTrigger.cs)

    void Awake() {
        transform.parent = null;
    }

    void Update(){
        if (cubeTransform != null) {
            transform.position = cubeTransform.position;
        }
    }
}

/*
 * Copies this marker's position and rotation into the top-view camera target, then removes the
 * marker.
 */
using UnityEngine;

public class CameraTopViewTransformSetter : MonoBehaviour
{
    void Awake()
    {
        CameraMovementTopView.cameraPositionInSky = transform.position;
        CameraMovementTopView.cameraRotationInSky = transform.rotation;
        Destroy(this.gameObject);
    }
}

using UnityEngine;

public class WallVerticalExtender : MonoBehaviour
{

    public bool disable;
    public bool isCylinder; //If the wall is a cylinder, then the shader tiling factor of the middle and ceiling parts has to be added (eg to the inner textures of spheres and cylinders)

    void Awake() {
        if (!disable) {
            
            float increaseThickness = Mathf.Abs(DeathManager.heightLoadSceneTrigger);

            transform.position += Vector3.down * increaseThickness;
            float increaseScale = isCylinder ? increaseThickness : increaseThickness * 2;
            transform.localScale += Vector3.up * increaseScale;
        }
    }

}

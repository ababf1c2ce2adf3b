using UnityEngine;

public class TileScalerFloor : TileScaler
{
    public bool ceiling;

    void Start() {
        Material mat = GetComponent<Renderer>().material;
        Vector2 texScaleFactor = new Vector2(transform.lossyScale.x, transform.lossyScale.y) / 10f; //10 for asset scaling default size factor
        Vector2 position = new Vector2(transform.position.x, transform.position.z) / 10f; //position translates to offset bc tiling is small in blender
        Vector2 textureScale = GetTextureScale(mat);
        Vector2 rawOffset = GetOffset(mat, texScaleFactor, position);
        if (ceiling) {
            rawOffset = -rawOffset;
        }
        mat.SetTextureScale("_MainTex", textureScale * texScaleFactor);
        mat.SetTextureOffset("_MainTex", textureScale * rawOffset);
    }
}

using UnityEngine;

public abstract class ColorCheck : MonoBehaviour
{

    /*
     * This script relies in a render texture camera for its functionality
    */

    public RenderTexture colorCheckTexture;
    protected Color groundColor;
    public PowerColor powerColor;
    [HideInInspector]
    public PowerColor prevPowerColor;
    private Texture2D tex;
    private Rect rect;

    public static float wakeUpTime = .5f;

    public abstract void UpdatePowerColor();

    void Start() {
        tex = new Texture2D(colorCheckTexture.width, colorCheckTexture.height);
        rect = new Rect(0, 0, tex.width, tex.height);
        groundColor = Color.white;
        prevPowerColor = PowerColor.WHITE;
        powerColor = PowerColor.WHITE;
    }

    public Color GetGroundColor() {
        return groundColor;
    }

    protected Color MeasureGroundColor() {
        RenderTexture prevRT = RenderTexture.active;
        RenderTexture.active = colorCheckTexture;
        tex.ReadPixels(rect, 0, 0);
        RenderTexture.active = prevRT;
        return tex.GetPixel(tex.width / 2, tex.height / 2);
    }

    protected PowerColor CalculatePowerColor() {
        
        float hue, sat, val;
        Color.RGBToHSV(groundColor, out hue, out sat, out val);

        //if saturation is almost zero
        if (sat < .2f) {
            return PowerColor.WHITE;
        }

        // if hue is close to 0 or 1
        if ((hue <= 1 / 12f) || (11 / 12f < hue)) {
            return PowerColor.RED;
        }
        // if hue is in ]1/12, 3/12]
        if ((1 / 12f < hue) && (hue <= 3 / 12f)) {
            return PowerColor.YELLOW;
        }
        // if hue is in ]3/12, 5/12]
        if ((3 / 12f < hue) && (hue <= 5 / 12f)) {
            return PowerColor.GREEN;
        }
        // if hue is in ]5/12, 7/12]
        if ((5 / 12f < hue) && (hue <= 7 / 12f)) {
            return PowerColor.CYAN;
        }
        // if hue is in ]7/12, 9/12]
        if ((7 / 12f < hue) && (hue <= 9 / 12f)) {
            return PowerColor.BLUE;
        }
        // if hue is in ]9/12, 11/12]
        if ((9 / 12f < hue) && (hue <= 11 / 12f)) {
            return PowerColor.MAGENTA;
        }
        Debug.LogError("Unable to calculate powercolor, defaulting to PowerColor.WHITE");
        return PowerColor.WHITE;

    }

}

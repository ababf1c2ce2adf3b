/*
 * Controls a spotlight model made of a Light, the lens Renderer under Body/Lens, and the
 * Outlinable on Body. Color and intensity come from the ColorLogic and IntensityLogic outputs,
 * which call UpdateColor and UpdateIntensity. When a logic is not set, defaultColor or
 * defaultIntensity is applied once at Start instead. The lens material is recomputed from the last
 * color and on/off state whenever either changes.
 */
using UnityEngine;
using EPOOutline;
using UnityEngine.Rendering;

public class PhysicalSpotlight : MonoBehaviour
{
    public IntensityLogic intensityLogic;
    public ColorLogic colorLogic;
    public float spotAngle;
    public float range;
    public PowerColor defaultColor;
    public float defaultIntensity = 8f;

    PowerColor currentLensPowerColor;
    bool currentLensState;
    Outlinable bodyOutline;
    Light spotlight;
    Renderer lensMat;



    private void Awake()
    {
        // Expects children named Body and Body/Lens. If one is missing, Find returns null and
        // GetComponent throws.
        bodyOutline = transform.Find("Body").GetComponent<Outlinable>();
        lensMat = transform.Find("Body/Lens").GetComponent<Renderer>();
        // GetComponentInChildren also searches this object itself.
        spotlight = transform.GetComponentInChildren<Light>();
    }
    void Start()
    {
        if (colorLogic == null)
        {
            UpdateColor(defaultColor);
        }

        if (intensityLogic == null)
        {
            UpdateIntensity(defaultIntensity);
        }

    }

    public void AddToOutput()
    {
        if (intensityLogic != null)
        {
            intensityLogic.AddSpotlight(this);
        }
        if (colorLogic != null)
        {
            colorLogic.AddSpotlight(this);
        }
    }

    public void UpdateIntensity(float newIntensity)
    {
        // Any value at or below 0.001, including negatives, switches the light off.
        if (newIntensity > 0.001f)
        {
            UpdateIntensityON(newIntensity);
        }
        else
        {
            UpdateIntensityOFF();
        }
    }

    public void UpdateColor(PowerColor newColor)
    {
        Color color = Utilities.Powercolor2Color(newColor);
        spotlight.color = color;
        // The color is stored even while the light is off, so the lens shows it once the light
        // turns on.
        currentLensPowerColor = newColor;
        UpdateLensMaterial();
        bodyOutline.FrontParameters.Color = color;
    }

    void UpdateIntensityON(float newIntensity)
    {
        spotlight.intensity = newIntensity;
        currentLensState = true;
        UpdateLensMaterial();
        // The body outline is shown only while lit, in the light's color.
        bodyOutline.FrontParameters.Enabled = true;
    }

    void UpdateIntensityOFF()
    {
        spotlight.intensity = 0;
        currentLensState = false;
        UpdateLensMaterial();
        bodyOutline.FrontParameters.Enabled = false;
    }

    void UpdateLensMaterial()
    {
        // An unlit lens gets the BLACK material whatever color is stored.
        lensMat.material = MaterialCollection.instance.GetLedMaterial(currentLensState ? currentLensPowerColor : PowerColor.BLACK, currentLensState);
    }
}

/*
 * Maps the inherited numeric State to a PowerColor by indexing stateColors, then pushes that color
 * to every registered spotlight whenever the state changes. It also builds color LED indicators.
 * ON shows the color for state 1, and OFF shows the color for state 0 with its materials flipped.
 * Spotlights are added through AddSpotlight and dropped by ClearDependents.
 */
using System.Collections.Generic;
using UnityEngine;

public class ColorLogic : LogicalOutputSingle
{
    /// <summary>
    /// Indexed by the state after Utilities.SafeFloat2Int, so it needs an entry for each state in
    /// use. The indicators read entries 0 and 1.
    /// </summary>
    public List<PowerColor> stateColors = new List<PowerColor>();
    private List<PhysicalSpotlight> spots = new List<PhysicalSpotlight>();

    protected override void UpdateDependents()
    {
        PowerColor pwColor = StateToPowerColor(State);
        foreach (PhysicalSpotlight spot in spots)
        {
            spot.UpdateColor(pwColor);
        }
    }

    public override GameObject CreateLedIndicator(Transform t, Led.Type type)
    {
        // Looks up the scene's PrefabCollection on every call.
        PrefabCollection prefabSource = FindObjectOfType<PrefabCollection>();
        GameObject indicator;
        Led ledScript;
        if (type == Led.Type.ON)
        {
            indicator = Instantiate(prefabSource.ledColor, t, false);
            ledScript = indicator.GetComponent<Led>();
            ledScript.SetColor(StateToPowerColor(1));
        }
        else if (type == Led.Type.OFF)
        {
            indicator = Instantiate(prefabSource.ledColor, t, false);
            ledScript = indicator.GetComponent<Led>();
            ledScript.SetColor(StateToPowerColor(0));
            ledScript.FlipMaterials();
        }
        else
        {
            throw new InvalidSceneDesignException("Led type " + type.ToString() + " not implemented");
        }
        // Both indicator types are bound to this output and then drawn for state 0.
        ledScript.SetLogicalOutput(this);
        ledScript.UpdateLed(0);
        return indicator;
    }


    public PowerColor GetCurrentPowerColor()
    {
        return StateToPowerColor(State);
    }

    public PowerColor StateToPowerColor(float state)
    {
        return stateColors[Utilities.SafeFloat2Int(state)];
    }

    public Color StateToColor(float state)
    {
        PowerColor pwColor = StateToPowerColor(state);
        // The PowerColor value is cast and used as an index into Utilities.colorArray.
        return Utilities.colorArray[(int)pwColor];
    }

    public void AddSpotlight(PhysicalSpotlight spotToAdd)
    {
        spots.Add(spotToAdd);
    }

    public override void ClearDependents()
    {
        spots.Clear();
    }

    /// <summary>
    /// Clicks and the post-delay step do nothing here. The color changes only through State.
    /// </summary>
    public override void OnClick()
    {
    }

    public override void AfterDelay()
    {
    }
}

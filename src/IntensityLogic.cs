/*
 * Scales each registered spotlight's brightness by the inherited State times that spotlight's
 * defaultIntensity, optionally with the state inverted as 1 - State. It also builds LED indicators
 * whose prefab depends on both the requested type and the inversion flag, so a bright indicator
 * pairs with a bright light. Spotlights are registered with AddSpotlight and cleared with
 * ClearDependents.
 */
using System.Collections.Generic;
using UnityEngine;

public class IntensityLogic : LogicalOutputSingle
{
    public bool useReversedState;
    private List<PhysicalSpotlight> spots = new List<PhysicalSpotlight>();

    protected override void UpdateDependents()
    {
        foreach (PhysicalSpotlight spot in spots)
        {
            // With reversal, State 0.25 becomes 0.75, so a spotlight with defaultIntensity 8 gets
            // 6. Without reversal it gets 2. A result at or below 0.001 switches the spotlight off
            // in PhysicalSpotlight.UpdateIntensity.
            float actualState = useReversedState ? (1f - State) : State;
            spot.UpdateIntensity(actualState * spot.defaultIntensity);
        }
    }
    public override void OnClick()
    {
    }

    public override void AfterDelay()
    {
    }

    public override GameObject CreateLedIndicator(Transform t, Led.Type type)
    {
        PrefabCollection prefabSource = FindObjectOfType<PrefabCollection>();
        MaterialCollection materialSource = FindObjectOfType<MaterialCollection>();
        GameObject indicator;
        Led ledScript;
        // ON with a normal state and OFF with a reversed state both mean the light is bright, so
        // both use the ledIntensityOn prefab. Only the reversed case flips its materials.
        if ((type == Led.Type.ON && !useReversedState) || (type == Led.Type.OFF && useReversedState))
        {
            indicator = Instantiate(prefabSource.ledIntensityOn, t, false);
            ledScript = indicator.GetComponent<Led>();
            if (useReversedState)
            {
                ledScript.FlipMaterials();
            }

        }
        else if ((type == Led.Type.OFF && !useReversedState) || (type == Led.Type.ON && useReversedState))
        {
            indicator = Instantiate(prefabSource.ledIntensityOff, t, false);
            ledScript = indicator.GetComponent<Led>();
            if (!useReversedState)
            {
                ledScript.FlipMaterials();
            }
        }
        else if (type == Led.Type.LITE)
        {
            // LITE returns early. Its indicator is shrunk to 60% of the prefab's scale and bound,
            // but it is never flipped and gets no initial UpdateLed call.
            indicator = Instantiate(prefabSource.ledIntensityOnLite, t, false);
            indicator.transform.localScale *= 0.6f;
            ledScript = indicator.GetComponent<Led>();
            ledScript.SetLogicalOutput(this);
            return indicator;
        }
        else if (type == Led.Type.LITE_FOCUS)
        {
            indicator = Instantiate(prefabSource.ledIntensityOnLite, t, false);
            // The focus variant nests a second copy inside the first, scaled (0.9, 1.3, 1.3)
            // relative to it. That copy is unbound, given the VantaBlack on-material and lit once
            // with state 1.
            GameObject innerSpot = Instantiate(prefabSource.ledIntensityOnLite, indicator.transform, false);
            innerSpot.transform.localScale = new Vector3(0.9f, 1.3f, 1.3f);
            Led innerSpotLed = innerSpot.GetComponent<Led>();
            innerSpotLed.logicalOutput = null;
            innerSpotLed.materialOn = materialSource.VantaBlack;
            innerSpotLed.UpdateLed(1f);
            ledScript = indicator.GetComponent<Led>();
            ledScript.SetLogicalOutput(this);
            return indicator;
        }
        else
        {
            throw new InvalidSceneDesignException("Led type " + type.ToString() + " not implemented");
        }
        // Only the ON and OFF branches reach this point.
        ledScript.SetLogicalOutput(this);
        ledScript.UpdateLed(0f);
        return indicator;
    }

    public void AddSpotlight(PhysicalSpotlight spotToAdd)
    {
        spots.Add(spotToAdd);
    }

    public override void ClearDependents()
    {
        spots.Clear();
    }
}

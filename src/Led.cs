/*
 * An indicator lamp that shows one of two materials, depending on whether its output's value is
 * above 0.5. It registers itself with its LogicalOutputSingle when one is set. SetColor loads both
 * materials for a PowerColor from the scene's MaterialCollection. FlipMaterials swaps the two
 * materials, so the lamp lights when the output is off.
 */
using UnityEngine;

public class Led : MonoBehaviour
{
    public enum Type
    {
        ON,
        OFF,
        LITE,
        LITE_FOCUS
    }

    public LogicalOutputSingle logicalOutput;
    public Material materialOn;
    public Material materialOff;
    public MeshRenderer meshRenderer;

    public void SetLogicalOutput(LogicalOutputSingle lo)
    {
        logicalOutput = lo;
    }

    public void FlipMaterials()
    {
        Material tmp = materialOn;
        materialOn = materialOff;
        materialOff = tmp;
    }

    public void AddToOutput()
    {
        if (logicalOutput == null)
        {
            // A lamp with no output is left unregistered rather than failing.
            return;
        }
        logicalOutput.AddLed(this);
    }

    public void SetColor(PowerColor newColor)
    {
        // FindObjectOfType searches the scene on every call and needs a MaterialCollection to be
        // present.
        MaterialCollection materialCollection = FindObjectOfType<MaterialCollection>();
        materialOn = materialCollection.GetLedMaterial(newColor, true);
        materialOff = materialCollection.GetLedMaterial(newColor, false);
    }

    public void UpdateLed (float outputState)
    {
        // Takes effect only when UpdateLed is called; a change of materials alone does not repaint
        // the lamp.
        meshRenderer.material = outputState > 0.5f ? materialOn : materialOff;
    }
}

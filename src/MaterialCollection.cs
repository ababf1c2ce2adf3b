/*
 * Holds inspector-assigned LED and laser materials in one scene-wide instance and maps a
 * PowerColor, plus an on/off state for LEDs, to the matching material. Other code reaches it
 * through the static instance, which is set in Awake, so lookups work only after that Awake has
 * run.
 */
using UnityEngine;

public class MaterialCollection : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later instances destroy themselves and leave it
    /// unchanged.
    /// </summary>
    public static MaterialCollection instance;
    
    // Led colors
    public Material GreenOn;
    public Material GreenOff;
    public Material RedOn;
    public Material RedOff;
    public Material BlueOn;
    public Material BlueOff;
    public Material YellowOn;
    public Material YellowOff;
    public Material MagentaOn;
    public Material MagentaOff;
    public Material CyanOn;
    public Material CyanOff;
    public Material BlackOn;
    public Material BlackOff;
    public Material WhiteOn;
    public Material WhiteOff;
    /// <summary>
    /// Returned by neither lookup method in this class.
    /// </summary>
    public Material VantaBlack;

    // Colored laser colors
    public Material LaserGreen;
    public Material LaserRed;
    public Material LaserBlue;
    public Material LaserYellow;
    public Material LaserMagenta;
    public Material LaserCyan;
    public Material LaserWhite;
    
    // Singleton must be instantiated at awake of this powerful instance!
    void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("Too many instances of MaterialCollection. Destroyed last created instance.");
            // Destroys the whole GameObject, including any other components on it, and returns
            // before instance is touched.
            Destroy(this.gameObject);
            return;
        }
        instance = this;
    }

    // Get led material of a given color and state
    public Material GetLedMaterial(PowerColor color, bool state)
    {
        // A true state selects the On material and false the Off one; for example, RED with false
        // gives RedOff.
        if (color == PowerColor.GREEN)
        {
            return (!state) ? GreenOff : GreenOn;
        }
        if (color == PowerColor.RED)
        {
            return (!state) ? RedOff : RedOn;
        }
        if (color == PowerColor.BLUE)
        {
            return (!state) ? BlueOff : BlueOn;
        }
        if (color == PowerColor.YELLOW)
        {
            return (!state) ? YellowOff : YellowOn;
        }
        if (color == PowerColor.MAGENTA)
        {
            return (!state) ? MagentaOff : MagentaOn;
        }
        if (color == PowerColor.CYAN)
        {
            return (!state) ? CyanOff : CyanOn;
        }
        if (color == PowerColor.BLACK)
        {
            return (!state) ? BlackOff : BlackOn;
        }
        if (color == PowerColor.WHITE)
        {
            return (!state) ? WhiteOff : WhiteOn;
        }
        // Any color without a branch yields null, so callers get no material rather than an
        // exception.
        return null;
    }

    // Get laser material of a given color
    public Material GetLaserMaterial(PowerColor color)
    {
        if (color == PowerColor.GREEN)
        {
            return LaserGreen;
        }
        if (color == PowerColor.RED)
        {
            return LaserRed;
        }
        if (color == PowerColor.BLUE)
        {
            return LaserBlue;
        }
        if (color == PowerColor.YELLOW)
        {
            return LaserYellow;
        }
        if (color == PowerColor.MAGENTA)
        {
            return LaserMagenta;
        }
        if (color == PowerColor.CYAN)
        {
            return LaserCyan;
        }
        if (color == PowerColor.WHITE)
        {
            return LaserWhite;
        }
        // BLACK has no laser branch, so it returns null, as does any unlisted color.
        return null;
    }
}

/*
 * Maps floor colours to player powers. Each update it measures the ground colour and forces the
 * power to white while the player is shadowed or the flashlight lights the feet.
 */
using UnityEngine;

public class ColorCheckPlayer : ColorCheck
{
    public static PowerColor highJumpColor = PowerColor.YELLOW;
    public static PowerColor teleportColor = PowerColor.CYAN;
    public static PowerColor lightColor = PowerColor.MAGENTA;
    public static PowerColor inverseGravityColor =  PowerColor.BLUE;
    public static PowerColor fastColor = PowerColor.GREEN;
    public static PowerColor noBatteryColor = PowerColor.RED;
    
    public override void UpdatePowerColor()
    {
        prevPowerColor = powerColor;
        // Before wakeUpTime, the last measured ground colour is kept.
        groundColor = Time.timeSinceLevelLoad > wakeUpTime ? MeasureGroundColor() : groundColor;
        if (DeathManager.instance.isShadowed || PlayerFlashlight.instance.LightOnFeets())
        {
            powerColor = PowerColor.WHITE;
            return;
        }

        powerColor = CalculatePowerColor();
    }
}

// Logic inputs and outputs: breakers, buttons, dimmers, timers driving spotlights, movements, LEDs.
using UnityEngine;
using Xunit;

public class LogicTests
{
    [Fact]
    public void ClickingTheBreakerSwitchesTheSpotlightOnAndOff()
    {
        Game.Load(2);
        Light light = Game.Find<Light>("Spotlight/Light");
        Renderer lens = Game.Find<Renderer>("Spotlight/Body/Lens");
        Game.Run(0.5f);
        Assert.Equal(0f, light.intensity);

        Game.Press(KeyCode.Mouse0);
        Assert.Equal(8f, light.intensity);
        Assert.Same(MaterialCollection.instance.WhiteOn, lens.sharedMaterial);

        Game.Press(KeyCode.Mouse0);
        Assert.Equal(0f, light.intensity);
        Assert.Same(MaterialCollection.instance.BlackOff, lens.sharedMaterial);
    }
}

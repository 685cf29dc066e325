using UnityEngine;
using Xunit;

public class EngineTests : GameTest
{
    [Fact]
    public void SingletonMakesItsObjectOnlyWhenTheSceneHasNone()
    {
        ComboManager made = Singleton<ComboManager>.Instance;
        Assert.Equal("(Singleton) ComboManager", made.name);
        Assert.Same(made, Singleton<ComboManager>.Instance);

        Host.Reset(saveFolder);
        ComboManager placed = null;
        Host.Build(() => placed = new GameObject("Combos").AddComponent<ComboManager>());
        Assert.Same(placed, Singleton<ComboManager>.Instance);
    }
}

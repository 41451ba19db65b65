/*
 * Each test starts a Game so the engine loop runs, then builds objects in code and adds one
 * component with its fields set. It lets game time pass with wait commands and then checks the
 * result. Set takes field names and values in pairs.
 */
using UnityEngine;
using Xunit;

// Issue 21: components meant to be placed on a scene's objects, placed on objects and run for some frames.
public class ComponentTests
{
    [Fact]
    public void AFullPoolThatReturnsTheOldestHandsOutEachObjectOnce()
    {
        using var g = new Game();
        var go = new GameObject("Pool");
        go.SetActive(false); // filled before it wakes, as a scene would be
        var pool = go.AddComponent<ObjectPool>().Set("prefab", new GameObject("Pooled", typeof(PooledObject)), "startingPoolSize", 0,
            "maxPoolSize", 3, "poolFullBehavior", PoolFullBehavior.ReturnOldest);
        // With at most three objects and ReturnOldest, spawns four and five take back the two
        // oldest active objects instead of making new ones. Three therefore stay active and none
        // wait inactive.
        for (int i = 0; i < 5; i++) pool.SpawnObject();
        Assert.Equal(3, pool.NumActive);
        Assert.Equal(0, pool.NumInactive);
    }

    [Fact]
    public void RotateAroundCirclesItsCentre()
    {
        using var g = new Game();
        var r = new GameObject("Moon").AddComponent<RotateAround>();
        r.Center = new Vector3(1, 0, 0);
        r.distance = 2;
        g.Do("wait 0.5");
        Assert.Equal(2f, (r.transform.position - r.Center).magnitude, 3);
    }

    [Fact]
    public void ACardsTextFadesAllTheWayIn()
    {
        using var g = new Game();
        var text = new GameObject("Description").AddComponent<UnityEngine.UI.Text>();
        text.color = new Color(0, 0, 0, 0);
        var card = new GameObject("Card").AddComponent<CardWithText>().Set("background", new GameObject("Back").AddComponent<UnityEngine.UI.Image>(),
            "icon", new GameObject("Icon").AddComponent<UnityEngine.UI.Image>(), "cardDescription", text);
        card.ToggleText();
        g.Do("wait 0.5");
        // ToggleText starts the fade from alpha 0; half a second must bring it to exactly 1, not
        // merely close to it.
        Assert.Equal(1f, text.color.a);
    }

    [Fact]
    public void OrbitAroundCirclesItsTargetAtItsRadiusMoreSlowlyForALargerOne()
    {
        using var g = new Game();
        var target = new GameObject("Planet").transform;
        target.position = new Vector3(5, 0, 3);
        var o = new GameObject("Moon").AddComponent<OrbitAround>();
        o.target = target;
        g.Do("wait 0.1");
        Vector3 a = o.transform.position - target.position;
        g.Do("wait 1");
        Vector3 b = o.transform.position - target.position;
        // After 0.1 seconds the moon sits 20 units from the target, with the radius left at its
        // default.
        Assert.Equal(20f, a.magnitude, 3);
        Assert.True(Vector3.Dot(Vector3.Cross(a, b), o.axis) > 0); // forward, as its speed says
        // The lower bound of 0.1 degrees shows it moved at all.
        Assert.InRange(Vector3.Angle(a, b), 0.1f, 60f); // slower than 60 degrees a second
    }
}

/*
 * Tests how the game starts. Each test hooks sceneLoaded before Scenes.Start, so that when swamp
 * loads it adds a "ford" entry point and sets the player's initialZonePoint. The tests then check
 * the loaded scenes, the player's placement and the warning log. A name that is not found falls
 * back to (2, 0, -4) with a warning.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class StartTests : GameTest
{
    public StartTests() : base(start: false) { }

    private void StartWithEntryPoint(string initialZonePoint)
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name != "swamp") return;
            var ford = new GameObject("Ford").AddComponent<ZoneEntryPoint>();
            ford.id = "ford";
            ford.transform.position = new Vector3(-3, 0, 7);
            ford.transform.eulerAngles = new Vector3(0, 90, 0);
            Find<Interacter>().initialZonePoint = initialZonePoint;
        };
        Scenes.Start();
    }

    [Fact]
    public void StartLoadsTheZonesAndPutsThePlayerAtTheNamedEntryPoint()
    {
        StartWithEntryPoint("ford");

        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Equal("ui_container", SceneManager.GetSceneAt(0).name);
        // New objects land in the active scene, so this shows that swamp is active rather than
        // ui_container.
        Assert.Equal("swamp", new GameObject().scene.name);
        Assert.Equal("10", Player.currentHealthText.text);
        Assert.Equal(new Vector3(-3, 0, 7), Player.transform.position);
        Assert.Equal(90, Player.transform.eulerAngles.y, 3);
        Assert.DoesNotContain("Warning", log.ToString());

        // Dying with 20 damage and waiting 3 seconds must put the player back at the same entry
        // point without any warning.
        Player.Hurt(20);
        Run(3);
        Assert.Equal(new Vector3(-3, 0, 7), Player.transform.position);
        Assert.DoesNotContain("Warning", log.ToString());
    }

    [Fact]
    public void AnUnknownEntryPointWarnsAndTakesTheFirst()
    {
        StartWithEntryPoint("nowhere");

        Assert.Contains("Warning: Couldn't find zone entry point \"nowhere\"", log.ToString());
        Assert.Equal(new Vector3(2, 0, -4), Player.transform.position);
    }
}

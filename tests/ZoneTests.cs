/*
 * Tests player health, death, notifications, zone lines and teleports. Marker builds target
 * transforms with a given yaw, and AssertAt checks that the player matches a target's position
 * exactly and its yaw to two decimals. Most tests trigger an action, then step frames or time and
 * check fade alpha, placement, loaded scenes and UI text.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ZoneTests : GameTest
{
    private static Transform Marker(string name, Vector3 position, float heading)
    {
        var marker = new GameObject(name).transform;
        marker.position = position;
        marker.eulerAngles = new Vector3(0, heading, 0);
        return marker;
    }

    private static void AssertAt(Transform target)
    {
        Assert.Equal(target.position, Player.transform.position);
        Assert.Equal(target.eulerAngles.y, Player.transform.eulerAngles.y, 2);
    }

    [Fact]
    public void HurtAndHealShowTheChangeWithinZeroToMax()
    {
        Player.Hurt(3);
        Assert.Equal(("7", "-3"), (Player.currentHealthText.text, Player.damageSplorchText.text));
        Assert.True(Player.heartAnimator.GetBool("Hit"));
        Player.Heal(2);
        Assert.Equal(("9", "+2"), (Player.currentHealthText.text, Player.damageSplorchText.text));
        Player.Heal(5);
        // Healing stops at the maximum of 10, so 9 plus 5 shows 10.
        Assert.Equal("10", Player.currentHealthText.text);
    }

    [Fact]
    public void DeathReloadsTheCheckpointZoneWithTheSlotsAsTheyWere()
    {
        Player.itemButtons[0].SetItem(Make("potion"));
        // The checkpoint records the slots as they are now. Everything changed after this line
        // should be undone by death.
        Player.SetCheckpoint("swamp", Scenes.EntryPoint);
        Player.itemButtons[0].SetItem(Make("sword"));
        Player.itemButtons[1].SetItem(Make("hat"));
        Hand.SetItem(Make("torch"));
        var oldSword = Find<DroppedItem>();
        Player.transform.position = new Vector3(9, 0, 9);

        Player.Hurt(20);
        Assert.Equal("10", Player.currentHealthText.text);
        Assert.Null(Hand.GetItem());
        Assert.Equal("red potion", Player.itemButtons[0].GetItem().name);
        Assert.Null(Player.itemButtons[1].GetItem());

        Run(3);
        // The old sword goes when swamp reloads, and a fresh rusty sword appears in the reloaded
        // swamp.
        Assert.True(oldSword == null);
        Assert.Equal("rusty sword", Find<DroppedItem>().item.name);
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Equal("swamp", Find<DroppedItem>().gameObject.scene.name);
        Assert.Equal(new Vector3(2, 0, -4), Player.transform.position);
    }

    [Fact]
    public void NotificationsTypeOutAndHideUnlessReplaced()
    {
        Player.ShowFailMessage("the bog bubbles ominously");
        Scenes.Run(1);
        Assert.True(Player.notificationAnimator.GetBool("Visible"));
        Assert.StartsWith("the", Player.notificationText.text);
        Assert.NotEqual("the bog bubbles ominously", Player.notificationText.text);
        Run(1);
        Assert.Equal("the bog bubbles ominously", Player.notificationText.text);

        Player.ShowFailMessage("a frog");
        Run(2.5f);
        Assert.True(Player.notificationAnimator.GetBool("Visible"));
        // A message stays visible for more than 2.5 seconds but less than 3.5 after it is shown.
        Run(1);
        Assert.False(Player.notificationAnimator.GetBool("Visible"));

        Player.ShowFailMessage("");
        Scenes.Run(1);
        Assert.False(Player.notificationAnimator.GetBool("Visible"));
        // An empty message neither shows the notification nor replaces the last text.
        Assert.Equal("a frog", Player.notificationText.text);
    }

    [Fact]
    public void AZoneLineFadesOutLoadsTheZoneAndFadesIn()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // The entry point is created as cave loads, so the zone line has a "mouth" to place
            // the player at.
            if (scene.name == "cave") Marker("Mouth", new Vector3(40, 0, 40), 180).gameObject.AddComponent<ZoneEntryPoint>().id = "mouth";
        };
        var zoneLine = Find<ZoneLineInteractable>();
        zoneLine.targetZone = "cave";
        zoneLine.zoneInPoint = "mouth";

        Player.ClickInteractable(zoneLine, zoneLine.transform.position);
        var zoning = "";
        for (int frame = 0; frame < 25; frame++)
        {
            Scenes.Run(1);
            zoning += Player.isZoning ? "Z" : "-";
            // At frame 5, swamp is still the active scene and the screen is partway through its
            // fade, at 0.70.
            if (frame == 5) Assert.Equal(("swamp", "0.70"), (new GameObject().scene.name, Player.fadeOutGroup.alpha.ToString("F2")));
        }

        Assert.Equal("younder i travail...", Player.notificationText.text);
        // At least nine frames of fading out come before isZoning is set, it stays set for exactly
        // two frames, and fading in follows.
        Assert.Matches("^-{9,}ZZ-+$", zoning);
        Assert.Equal("cave", SceneManager.GetSceneAt(1).name);
        Assert.Equal(2, SceneManager.sceneCount);
        Assert.Equal("cave", new GameObject().scene.name);
        AssertAt(Find<ZoneEntryPoint>().transform);
        Assert.Equal(0, Player.fadeOutGroup.alpha, 2);
    }

    [Fact]
    public void TeleportsFadeOutAlignThePlayerAndFadeIn()
    {
        var ledge = Marker("Ledge", new Vector3(5, 2, 5), 270);
        var helper = new GameObject("Helper").AddComponent<TeleportHelper>();
        helper.target = ledge;
        helper.Teleport();
        Scenes.Run(1);
        // After one frame the fade has reached 0.6, and after 1 second the player is in place with
        // the fade back to 0.
        Assert.Equal(0.6f, Player.fadeOutGroup.alpha, 1e-4f);
        Run(1);
        AssertAt(ledge);
        Assert.Equal(0, Player.fadeOutGroup.alpha, 2);

        var hut = Marker("Hut", new Vector3(-5, 0, 1), 45);
        helper.TeleportTo(hut);
        Run(1);
        AssertAt(hut);

        var pad = new GameObject("Pad").AddComponent<TouchTeleporter>();
        pad.targetLocation = ledge;
        // The enemy's collider must not trigger the pad.
        pad.SendMessage("OnTriggerEnter", Find<Enemy>().GetComponent<Collider>());
        Player.isZoning = true;
        // While isZoning is set, the player's touch is ignored as well, so the player stays at the
        // hut until the flag clears.
        pad.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
        Run(1);
        AssertAt(hut);
        Player.isZoning = false;
        pad.SendMessage("OnTriggerEnter", Player.GetComponent<Collider>());
        Run(1);
        AssertAt(ledge);
    }
}

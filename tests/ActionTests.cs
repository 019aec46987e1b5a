/*
 * Each kind of interactable is driven through a player click and its effects are checked. The
 * helpers place the thing at (2, 0, 0), optionally put an item in the hand, click at (1, 0, 1),
 * run one second and read back the notification text. The tests then look at the health and splash
 * texts, the clips the player's audio source played, the hand and item buttons, and the positions
 * or velocity the action left behind.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ActionTests : GameTest
{
    private static readonly AudioClip creak = new AudioClip { name = "creak" }, jingle = new AudioClip { name = "jingle" };
    private static List<AudioClip> Played => Player.GetComponent<AudioSource>().played;

    private static T Thing<T>(string name) where T : Interactable
    {
        var thing = new GameObject(name).AddComponent<T>();
        thing.transform.position = new Vector3(2, 0, 0);
        return thing;
    }

    /// <summary>
    /// Run(1) asks Scenes.Run for ceil(1 / 0.1) = 10 frames, which lets the action finish before
    /// the text is read.
    /// </summary>
    private static string Click(Interactable target, Item held = null)
    {
        if (held != null) Hand.SetItem(held);
        Player.ClickInteractable(target, new Vector3(1, 0, 1));
        Run(1);
        return Player.notificationText.text;
    }

    [Fact]
    public void TheTaggedActionWinsOverTheDefaultAndDoesItsWork()
    {
        int burnt = 0;
        var door = Thing<UnityEventInteractable>("Door");
        door.failMessage = "it will not budge";
        door.actions = new[]
        {
            new UnityAction { useItemTag = "", message = "locked", hurtPlayer = 4, itemDurabilityDamage = 1, sound = creak, unityEvent = new UnityEvent() },
            new UnityAction { useItemTag = "fire", message = "the door smoulders", hurtPlayer = -3, itemDurabilityDamage = 1, unityEvent = new UnityEvent() },
            new UnityAction { useItemTag = "hat", message = "", consumeItem = true, itemDurabilityDamage = 1, unityEvent = new UnityEvent() },
        };
        door.actions[1].unityEvent.AddListener(() => burnt++);

        // With nothing held, only the untagged action applies, and it costs 4 health.
        Assert.Equal("locked", Click(door));
        Assert.Equal("6", Player.currentHealthText.text);
        Assert.Contains(creak, Played);

        var torch = Make("torch");
        Assert.Equal("the door smoulders", Click(door, torch));
        // hurtPlayer -3 heals, taking the text from 6 to 9 and showing "+3". One durability point
        // leaves the torch at 1, and it is still in hand.
        Assert.Equal(("9", "+3", 1, 1), (Player.currentHealthText.text, Player.damageSplorchText.text, burnt, torch.durability));
        Assert.Same(torch, Hand.GetItem());
        // This second use costs the last durability point, so the torch leaves the hand. The
        // listener has now fired twice.
        Click(door, torch);
        Assert.Null(Hand.GetItem());

        // The hat action has an empty message, so the text from the last click stays in place.
        // consumeItem empties the hand.
        Assert.Equal("the door smoulders", Click(door, Make("hat")));
        Assert.Null(Hand.GetItem());

        door.actions = new[] { door.actions[1] };
        // The sword matches no tag and no untagged action is left, so failMessage shows. The hat
        // action had no listener, so burnt is still 2.
        Assert.Equal("it will not budge", Click(door, Make("sword")));
        Assert.Equal(2, burnt);
    }

    [Fact]
    public void GiversHandOverACopyWithTheItemsOwnSoundOnlyWhenTheActionHasNone()
    {
        var key = new Item { name = "key", pickupSound = jingle, prefab = Make("hat").prefab };
        var chest = Thing<GiveItemInteractable>("Chest");
        chest.actions = new[] { new GiveItemAction { useItemTag = "", message = "", itemTemplate = "", item = key } };
        Click(chest);
        Assert.Equal("key", Hand.GetItem().name);
        // The hand gets a copy of the template item, not the template itself.
        Assert.NotSame(key, Hand.GetItem());
        Assert.Contains(jingle, Played);
        Assert.True(chest != null);

        Played.Clear();
        chest.actions[0].sound = creak;
        chest.actions[0].destroyGiver = true;
        Click(chest);
        // The hand still holds the first key, so the second one lands in the first item button.
        Assert.Equal("key", Player.itemButtons[0].GetItem().name);
        // The action's own sound replaces the item's jingle rather than adding to it.
        Assert.Equal(new[] { creak }, Played);
        Assert.True(chest == null);

        var bush = Thing<GiveItemInteractable>("Bush");
        bush.actions = new[] { new GiveItemAction { useItemTag = "", message = "", itemTemplate = "potion" } };
        Click(bush);
        // With no item set, the "potion" template is made, giving the second button a red potion.
        Assert.Equal("red potion", Player.itemButtons[1].GetItem().name);
    }

    [Fact]
    public void TeleportersPlacersAndBonkers()
    {
        var marker = new GameObject("Marker").transform;
        marker.position = new Vector3(-6, 0, 3);
        var portal = Thing<Teleporter>("Portal");
        portal.actions = new[] { new TeleportAction { useItemTag = "", message = "", targetLocation = marker } };
        Click(portal);
        Assert.Equal(marker.position, Player.transform.position);

        var mushroom = new GameObject("Mushroom");
        var planter = Thing<PlaceThingInteractable>("Planter");
        planter.actions = new[] { new PlaceThingAction { useItemTag = "", message = "", prefab = mushroom } };
        Click(planter);
        // The newest transform is the placed copy. It sits at the click point (1, 0, 1), not at
        // the planter's (2, 0, 0).
        Assert.Equal(new Vector3(1, 0, 1), GameObject.FindObjectsOfType<Transform>()[^1].position);

        var barrel = Thing<PhysicsBonker>("Barrel");
        barrel.strength = 3;
        barrel.gameObject.AddComponent<Rigidbody>();
        Player.transform.position = new Vector3(2, 0, -4);
        Click(barrel);
        // The player is 4 units behind the barrel along z, so the push points along +z and tilts
        // upward. Its length equals the strength, 3.
        Assert.Equal(new Vector3(0, 2, 1).normalized * 3, barrel.GetComponent<Rigidbody>().velocity);
    }
}

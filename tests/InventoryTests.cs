/*
 * Drives the inventory through its UI. The tests point and click through the screen, hover and
 * click item slots, give and drop items, and use held items on the player, then read hover text,
 * animator flags, slot contents, dropped items and notifications. The base runs with start: false,
 * so every test must call Scenes.Start itself. This lets StartWithSlots subscribe to sceneLoaded
 * before the scenes load. UseOnSelf gathers the hold, click and wait steps that the last test
 * repeats.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InventoryTests : GameTest
{
    public InventoryTests() : base(start: false) { }

    /// <summary>
    /// The handler must be added before Scenes.Start, otherwise the ui_container load would happen
    /// before it could preset the slot templates. Index i of templates goes to item button i.
    /// </summary>
    private void StartWithSlots(params string[] templates)
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name != "ui_container") return;
            for (int i = 0; i < templates.Length; i++) Find<Interacter>().itemButtons[i].itemTemplate = templates[i];
        };
        Scenes.Start();
    }

    /// <summary>
    /// Finds every DroppedItem in the loaded scenes. The scene starts with a single one, the rusty
    /// sword.
    /// </summary>
    private static DroppedItem[] Dropped() => Object.FindObjectsOfType<DroppedItem>();
    private static ItemButton Slot(int i) => Player.itemButtons[i];

    [Fact]
    public void PointingThroughTheScreenTypesTheNameAndClickingPicksUp()
    {
        Scenes.Start();
        Point(0.5f, 0.5f);
        Scenes.Run(1);
        Assert.True(Hand.hoverTextAnimator.GetBool("Visible"));
        Assert.True(Hand.skullAnimator.GetBool("Talking"));
        // One frame in, the name is still being typed out. The full text appears only after a
        // further 0.6 seconds, when the talking flag clears.
        Assert.StartsWith("ru", Hand.hoverText.text);
        Assert.NotEqual("rusty sword", Hand.hoverText.text);
        Run(0.6f);
        Assert.Equal("rusty sword", Hand.hoverText.text);
        Assert.False(Hand.skullAnimator.GetBool("Talking"));

        Point(0.5f, 0.5f, click: true);
        Scenes.Run(1);
        Assert.Equal("rusty sword", Hand.GetItem().name);
        // Picking up removes the scene's only dropped item.
        Assert.Empty(Dropped());

        Find<Screen>().SendMessage("OnMouseExit");
        Assert.False(Hand.hoverTextAnimator.GetBool("Visible"));
    }

    [Fact]
    public void TheScreenFindsInteractionCollidersAndClearsTheTextOverNothing()
    {
        Scenes.Start();
        var well = new GameObject("Well").AddComponent<ZoneLineInteractable>();
        well.name = "old well";
        var stone = new GameObject("Stone");
        stone.transform.position = new Vector3(2, 0, 8);
        Scenes.AddBox(stone, new Vector3(0, 1.5f, 0), Vector3.one);
        stone.AddComponent<InteractionCollider>().interactable = well;
        // The sword is removed first, so the ray from the screen's center reaches the stone's box
        // instead.
        Object.Destroy(Dropped()[0].gameObject);
        Scenes.Run(1);

        Point(0.5f, 0.5f);
        Run(1);
        // The hover shows the interactable's name, not the name of the object that carries the
        // collider.
        Assert.Equal("old well", Hand.hoverText.text);
        // A point near the top edge hits nothing, and that must hide the hover.
        Point(0.5f, 0.95f);
        Assert.False(Hand.hoverTextAnimator.GetBool("Visible"));
    }

    [Fact]
    public void ClickingTheFloorDropsTheHeldItemThere()
    {
        Scenes.Start();
        Point(0.5f, 0.05f, click: true);
        // With an empty hand, clicking the floor drops nothing, so only the scene's sword remains.
        Assert.Single(Dropped());

        Hand.SetItem(Make("hat"));
        Point(0.5f, 0.05f, click: true);
        Assert.Null(Hand.GetItem());
        var dropped = Dropped().Single(d => d.item.name == "pointy hat");
        Assert.Equal(0, dropped.transform.position.y, 3);
        // The drop lands on the floor, y 0, a short way in front of the player's start.
        Assert.InRange(dropped.transform.position.z, -3.5f, -0.5f);
        Scenes.Run(2);
        // The dropped object takes the item's name only after some frames have run.
        Assert.Equal("pointy hat", dropped.name);
    }

    [Fact]
    public void ADroppedItemShowsItsModelAndSwapsWithTheHand()
    {
        Scenes.Start();
        var dropped = Dropped()[0];
        // Child 1 holds the spawned model, and its yaw changes across frames.
        var model = dropped.transform.GetChild(1);
        Assert.Equal("sword(Clone)", model.name);
        var turned = model.eulerAngles.y;
        Scenes.Run(2);
        Assert.NotEqual(turned, model.eulerAngles.y);

        var hat = Make("hat");
        Hand.SetItem(hat);
        Point(0.5f, 0.5f, click: true);
        Assert.Equal("rusty sword", Hand.GetItem().name);
        // Clicking a dropped item with a full hand swaps the two. The DroppedItem now carries the
        // hat and still exists a frame later.
        Assert.Same(hat, dropped.item);
        Assert.Equal("hat(Clone)", Player.weaponContainer.transform.GetChild(0).name);
        Assert.True(Player.uiAnimator.GetBool("Throw"));
        Scenes.Run(1);
        Assert.True(dropped != null);
    }

    [Fact]
    public void SlotsStartFromTemplatesSwapWithTheHandAndShowHover()
    {
        StartWithSlots("potion", "torch");
        Assert.Equal("red potion", Slot(0).GetItem().name);
        // The torch's template durability is 2 (see ItemTests), so its slot shows the durability
        // group with "2", while the potion slot's group stays hidden.
        Assert.Equal(0, Slot(0).durabilityGroup.alpha);
        Assert.Equal(1, Slot(1).durabilityGroup.alpha);
        Assert.Equal("2", Slot(1).durabilityText.text);

        Hand.SetItem(Make("sword"));
        // SendMessage calls the slot's mouse handler directly, with no screen raycast.
        Slot(0).SendMessage("OnMouseDown");
        Assert.Equal("red potion", Hand.GetItem().name);
        Assert.Equal("rusty sword", Slot(0).GetItem().name);

        Slot(1).SendMessage("OnMouseOver");
        Assert.True(Slot(1).spotlight.enabled);
        Run(1);
        Assert.Equal("torch", Hand.hoverText.text);
        Slot(1).SendMessage("OnMouseExit");
        Assert.False(Slot(1).spotlight.enabled);
        Assert.False(Hand.hoverTextAnimator.GetBool("Visible"));
    }

    [Fact]
    public void GivingFillsTheHandThenTheSlotsThenDrops()
    {
        Scenes.Start();
        Hand.GiveItem(Make("torch"));
        Scenes.Run(1);
        Assert.Equal("torch", Hand.GetItem().name);
        Assert.Equal(1, Hand.durabilityGroup.alpha);
        Assert.Equal("2", Hand.durabilityText.text);

        foreach (var id in new[] { "sword", "hat", "potion" }) Hand.GiveItem(Make(id));
        // The give order is hand first, then the slots in order. The three names cover every item
        // button, so at this point nothing has room left.
        Assert.Equal(new[] { "rusty sword", "pointy hat", "red potion" }, Player.itemButtons.Select(b => b.GetItem().name));

        Hand.GiveItem(Make("toadstool"));
        Run(1);
        // A give with no room posts this notice, leaves the hand as it was and drops the item at
        // the player's position.
        Assert.Equal("no room for\ntoadstool,\ndropping :/", Player.notificationText.text);
        Assert.Equal("torch", Hand.GetItem().name);
        Assert.Contains(Dropped(), d => d.item.name == "toadstool" && d.transform.position == Player.transform.position);

        Hand.SetItem(Make("sword"));
        Slot(2).SetItem(null);
        // Storing moves the held item into the slot that was just cleared.
        Hand.StoreHeldItem();
        Assert.Null(Hand.GetItem());
        Assert.Equal("rusty sword", Slot(2).GetItem().name);

        Hand.SetItem(new Item { name = "", prefab = Make("hat").prefab });
        // An item with an empty name is expected to leave the hand empty.
        Assert.Null(Hand.GetItem());
        Hand.GiveItem(Make("potion"));
        Assert.Equal("red potion", Hand.GetItem().name);
        Hand.DestroyHeldItem();
        Scenes.Run(1);
        Assert.Null(Hand.GetItem());
        Assert.Equal(0, Hand.durabilityGroup.alpha);
    }

    /// <summary>
    /// Holds the item, clicks the player, then waits 1 second so the notification text has finished
    /// typing before it is returned.
    /// </summary>
    private string UseOnSelf(Item held)
    {
        Hand.SetItem(held);
        Find<PlayerInteractable>().SendMessage("OnMouseDown");
        Run(1);
        return Player.notificationText.text;
    }

    [Fact]
    public void UsingItemsOnOneself()
    {
        Scenes.Start();
        Player.Hurt(5);
        Assert.Equal("ahhh.. sweet succor", UseOnSelf(Make("potion")));
        // Health goes from 10 to 5 after Hurt(5), the potion raises it to 8, and the toadstool
        // below drops it to 6. Both items are used up.
        Assert.Equal("8", Player.currentHealthText.text);
        Assert.Null(Hand.GetItem());

        Assert.Equal("yuck! mine stomach objects!", UseOnSelf(Make("toadstool")));
        Assert.Equal("6", Player.currentHealthText.text);
        Assert.Null(Hand.GetItem());

        var sword = Make("sword");
        UseOnSelf(sword);
        Assert.Same(sword, Player.GetWeapon());
        Assert.Null(Hand.GetItem());
        var torch = Make("torch");
        Assert.Equal("flee in fear, fiends! a hero dons arms.", UseOnSelf(torch));
        Assert.Same(torch, Player.GetWeapon());
        // Equipping a second weapon puts the previous one back in the hand.
        Assert.Same(sword, Hand.GetItem());

        var hat = Make("hat");
        Assert.Equal("a blessing for mine cap", UseOnSelf(hat));
        Assert.Same(hat, Player.GetHat());
        Assert.Null(Hand.GetItem());
        // The crown counts as a hat only through its "hat" tag, and wearing it hands back the old
        // hat.
        var crown = new Item { name = "crown", tags = "hat", prefab = hat.prefab };
        UseOnSelf(crown);
        Assert.Same(crown, Player.GetHat());
        Assert.Same(hat, Hand.GetItem());

        var rock = new Item { name = "rock", tags = "heavy" };
        Assert.Equal("i know not what to do with this :/", UseOnSelf(rock));
        // An item that has no use on the player stays in the hand.
        Assert.Same(rock, Hand.GetItem());
        Assert.Equal("Hail, the player", UseOnSelf(null));
        Assert.True(Find<PlayerInteractable>().headAnimator.GetBool("Talk"));

        Find<PlayerInteractable>().SendMessage("OnMouseEnter");
        Run(1);
        Assert.Equal("it's you!", Hand.hoverText.text);
    }
}

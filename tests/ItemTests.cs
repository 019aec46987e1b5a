/*
 * Tests ItemDatabase and the Item type. Templates are read once and cached, MakeItem returns a new
 * copy for each id or null with a logged error, a template naming a missing prefab throws, and the
 * tag helpers parse names and numbers out of the comma-separated tags string. The base runs with
 * start: false, so no scene is loaded for these tests.
 */
using UnityEngine;
using Xunit;

public class ItemTests : GameTest
{
    public ItemTests() : base(start: false) { }

    [Fact]
    public void TemplatesAreReadOnceAndEachItemIsAFreshCopy()
    {
        var templates = ItemDatabase.GetTemplates();
        // The new items asset registered after the first read must be ignored, because the cached
        // templates object is returned again.
        Engine.RegisterAsset("items", new TextAsset("[]"));
        Assert.Same(templates, ItemDatabase.GetTemplates());

        var sword = ItemDatabase.MakeItem("sword");
        Assert.Equal("rusty sword", sword.name);
        Assert.Equal("damage_3", sword.tags);
        Assert.Equal("sword", sword.prefab.name);
        Assert.Equal(2, ItemDatabase.MakeItem("torch").durability);
        sword.durability = 5;
        Assert.NotSame(sword, ItemDatabase.MakeItem("sword"));
        // The durability set on the earlier sword does not reach later copies, so every MakeItem
        // starts from the template.
        Assert.Equal(0, ItemDatabase.MakeItem("sword").durability);
    }

    [Fact]
    public void AnUnknownIdLogsAnErrorAndGivesNothing()
    {
        Assert.Null(ItemDatabase.MakeItem("anvil"));
        Assert.Contains("Error: Couldn't find item with ID \"anvil\"", log.ToString());
    }

    [Fact]
    public void AnItemWhosePrefabIsMissingThrows()
    {
        // Clearing the cache forces GetTemplates to read the ghost asset below. The finally block
        // clears it again, so the next read loads the items asset from scratch.
        ItemDatabase.templates = null;
        Engine.RegisterAsset("items", new TextAsset("[{\"id\": \"ghost\", \"name\": \"ghost\", \"tags\": \"\", \"durability\": 0, \"prefab\": \"nothing\"}]"));
        try
        {
            var error = Assert.Throws<System.Exception>(() => ItemDatabase.GetTemplates());
            Assert.Equal("Couldn't find prefab: \"nothing\"", error.Message);
            Assert.Contains("Error: Couldn't load resource: nothing", log.ToString());
        }
        finally
        {
            ItemDatabase.templates = null;
        }
    }

    [Fact]
    public void ItemRulesReadTheTags()
    {
        var torch = new Item { name = "torch", tags = "fire,damage_2,heal_4,poison_5", durability = 3 };
        Assert.Equal(new[] { "fire", "damage_2", "heal_4", "poison_5" }, torch.GetTags());
        Assert.True(torch.HasTag("fire"));
        // Matching is on whole tags, so "damage" does not match "damage_2".
        Assert.False(torch.HasTag("damage"));
        Assert.True(torch.IsWeapon());
        // The number after the underscore gives the value, so damage_2, heal_4 and poison_5 give
        // 2, 4 and 5.
        Assert.Equal(2, torch.GetWeaponDamage());
        Assert.Equal(4, torch.GetHealAmount());
        Assert.Equal(5, torch.GetPoisonAmount());

        var rock = new Item { name = "rock", tags = "heavy" };
        Assert.False(rock.IsWeapon());
        // With no damage tag, damage falls back to 1 while healing falls back to 0.
        Assert.Equal(1, rock.GetWeaponDamage());
        Assert.Equal(0, rock.GetHealAmount());
        Assert.Empty(new Item().GetTags());

        var copy = torch.Clone();
        Assert.NotSame(torch, copy);
        Assert.Equal((torch.name, torch.tags, torch.durability), (copy.name, copy.tags, copy.durability));
    }
}

/*
 * These are fight tests against the first Enemy in the started world. Clicking the enemy at its
 * own position stands for a hit, and Run or Scenes.Run advance time between checks. They follow
 * the health and notification texts, animator flags, the models under the player's weapon and hat
 * parents, dropped loot, the enemy's distance from its start or from the player, and the moment
 * the enemy is finally destroyed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests : GameTest
{
    private readonly Enemy enemy;

    public FightTests() => enemy = Find<Enemy>();

    private void Click() => Player.ClickInteractable(enemy, enemy.transform.position);

    private static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

    /// <summary>
    /// These are the names of the direct children, in child order, so a replaced model shows up as
    /// a changed list.
    /// </summary>
    private static string[] Models(Transform parent) =>
        Enumerable.Range(0, parent.childCount).Select(i => parent.GetChild(i).name).ToArray();

    [Fact]
    public void HitsEngageTheEnemyWhichFightsBackAndDropsLootOnDeath()
    {
        enemy.SetTarget(Player);
        int deaths = 0;
        enemy.onDeath.AddListener(() => deaths++);

        Click();
        // The enemy starts at 3 health, as the side-effect test shows, so one fist hit leaves 2.
        Assert.Equal(2, enemy.health);
        Assert.True(Player.uiAnimator.GetBool("InCombat"));
        Assert.Equal(new[] { "Fist(Clone)" }, Models(Player.weaponContainer.transform));
        Run(1);
        Assert.Equal("bog wight approacheth!", Player.notificationText.text);
        // The fist model shows only during the hit and is gone a second later.
        Assert.Empty(Models(Player.weaponContainer.transform));

        var far = Distance(enemy.transform.position, Player.transform.position);
        Run(1);
        // Over one second the enemy closes about one unit on the player, compared to one decimal
        // place.
        Assert.Equal(far - 1, Distance(enemy.transform.position, Player.transform.position), 1);
        Assert.Equal("10", Player.currentHealthText.text);

        enemy.transform.position = Player.transform.position + new Vector3(0, 0, 2);
        Run(0.5f);
        // At 2 units the enemy strikes within half a second, taking 10 to 9, and then once more in
        // the following second.
        Assert.Equal("9", Player.currentHealthText.text);
        Run(1);
        Assert.Equal("8", Player.currentHealthText.text);

        Player.notificationText.text = "";
        Player.SetWeapon(Make("sword"));
        Click();
        // One sword hit kills an enemy that has 2 health left.
        Assert.Equal(1, deaths);
        Assert.False(enemy.GetComponent<Collider>().enabled);
        Assert.False(Player.uiAnimator.GetBool("InCombat"));
        Assert.Contains(Object.FindObjectsOfType<DroppedItem>(), d => d.item.name == "red potion" && d.transform.position == enemy.transform.position);
        Run(1);
        // The text was cleared before the kill, and nothing new is written after death.
        Assert.Equal("", Player.notificationText.text);
        Assert.True(enemy != null);
        Run(1.1f);
        // The body survives one more second and is gone within another 1.1.
        Assert.True(enemy == null);
    }

    [Fact]
    public void LootFollowsTheKillingWeaponsTag()
    {
        enemy.health = 1;
        enemy.lootTable = new[]
        {
            new Enemy.Loot { dropTag = "fire", item = Make("hat") },
            new Enemy.Loot { dropTag = "", item = Make("potion") },
        };
        Player.SetWeapon(Make("torch"));
        Click();
        // The torch's "fire" tag picks the tagged entry over the untagged potion.
        Assert.Equal("pointy hat", Object.FindObjectsOfType<DroppedItem>().Last().item.name);
    }

    [Fact]
    public void OutOfCombatTheEnemyWandersNearItsStart()
    {
        var start = enemy.transform.position;
        var walking = "";
        for (int i = 0; i < 200; i++)
        {
            Scenes.Run(1);
            walking += enemy.enemyAnimator.GetBool("Walking") ? "W" : "-";
            Assert.InRange(Distance(start, enemy.transform.position), 0, enemy.wanderRadius + 0.1f);
        }
        // Over 200 seconds the enemy must walk, stand still for at least one second and walk
        // again, all within wanderRadius plus 0.1 of its start.
        Assert.Matches("W-+W", walking);

        enemy.SetTarget(Player);
        enemy.EnterCombat();
        Assert.True(enemy.IsInCombat());
        enemy.LeaveCombat();
        Assert.False(enemy.IsInCombat());
        Assert.False(Player.uiAnimator.GetBool("InCombat"));
        Assert.False(enemy.enemyAnimator.GetBool("InCombat"));
    }

    [Fact]
    public void FleeTagsScareTheEnemyAndSideEffectsRunInsteadOfAHit()
    {
        int results = 0;
        var effect = new Enemy.SideEffect { tag = "hat", destroyItem = true, result = new UnityEngine.Events.UnityEvent() };
        effect.result.AddListener(() => results++);
        enemy.sideEffects = new[] { effect };

        Hand.SetItem(Make("hat"));
        Click();
        // The side effect replaces the hit, so health stays at 3 and the hat is destroyed.
        Assert.Equal((1, 3), (results, enemy.health));
        Assert.Null(Hand.GetItem());
        effect.destroyItem = false;
        Hand.SetItem(Make("hat"));
        Click();
        Assert.NotNull(Hand.GetItem());

        var torch = Make("torch");
        Hand.SetItem(torch);
        Click();
        // A flee tag spends one durability point instead of dealing a hit and scares the enemy
        // off. The fleeing enemy's collider is turned off.
        Assert.Equal(1, torch.durability);
        Assert.Same(torch, Hand.GetItem());
        Assert.True(enemy.enemyAnimator.GetBool("Flee"));
        Assert.False(enemy.GetComponent<Collider>().enabled);
        Click();
        // This second use spends the torch's last point, so the hand is emptied.
        Assert.Null(Hand.GetItem());
        Run(2.1f);
        Assert.True(enemy == null);
    }

    [Fact]
    public void WeaponsAndHatsShowTheirModelReplacingTheOld()
    {
        Player.SetWeapon(Make("sword"));
        Player.SetHat(Make("hat"));
        Scenes.Run(1);
        Player.SetWeapon(Make("torch"));
        Scenes.Run(1);
        // The new weapon's model replaces the sword's, while the hat model stays. The model sits
        // exactly at its parent's position.
        Assert.Equal(new[] { "torch(Clone)" }, Models(Player.weaponParent));
        Assert.Equal(new[] { "hat(Clone)" }, Models(Player.hatParent));
        Assert.Equal(Player.weaponParent.position, Player.weaponParent.GetChild(0).position);
    }
}

/*
 * Switches an enemy's sprite between its neutral, combat, attack and hurt images, and mirrors it
 * by turning it about its local y axis.
 */
using UnityEngine;

public class SpriteEnemyHelper: MonoBehaviour
{
    public Sprite neutralSprite;
    public Sprite combatSprite;
    public Sprite attackSprite;
    public Sprite hurtSprite;

    public SpriteRenderer spriteRenderer;

    public void ShowNeutralSprite()
    {
        spriteRenderer.sprite = neutralSprite;
    }

    public void ShowCombatSprite()
    {
        // Enemies without a combat sprite keep the neutral one.
        spriteRenderer.sprite = combatSprite != null ? combatSprite : neutralSprite;
    }

    public void ShowAttackSprite()
    {
        spriteRenderer.sprite = attackSprite;
    }

    public void ShowHurtSprite()
    {
        spriteRenderer.sprite = hurtSprite;
    }

	/// <summary>
	/// Adds 180 degrees of yaw, so two calls restore the original facing.
	/// </summary>
	public void FlipSprite() {
	    Vector3 angles = spriteRenderer.transform.localEulerAngles;
	    angles.y = angles.y + 180;
	    spriteRenderer.transform.localEulerAngles = angles;
	}
}

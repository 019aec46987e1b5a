/*
 * Handles clicks on the player's own figure: the held item is eaten as food or poison, equipped as
 * a weapon or hat, or refused, and an empty hand triggers a greeting. The tag checks run in a
 * fixed order, so an item with both heal_ and damage_ tags is eaten, not equipped. The hover
 * callbacks keep the head animator's MouseOverItem flag in line with whether the hand holds
 * something.
 */
using UnityEngine;

public class PlayerInteractable : MonoBehaviour
{
    public Animator headAnimator;
    public Interacter interacter;

    public void OnMouseDown()
    {
        var heldObject = Hand.instance.GetItem();

        if (heldObject != null)
        {
            // The heal and poison amounts come from the tag suffix, and the item is used up either
            // way.
            if (heldObject.HasTagStartingWith("heal_"))
            {
                interacter.ShowFailMessage("ahhh.. sweet succor");
                interacter.Heal(heldObject.GetHealAmount());
                Hand.instance.DestroyHeldItem();
            }
            else if (heldObject.HasTagStartingWith("poison_"))
            {
                interacter.ShowFailMessage("yuck! mine stomach objects!");
                interacter.Hurt(heldObject.GetPoisonAmount());
                Hand.instance.DestroyHeldItem();
            }
            else if (heldObject.HasTagStartingWith("damage_")) {
                interacter.ShowFailMessage("flee in fear, fiends! a hero dons arms.");

                // Returns the previous weapon to the hand, or empties the hand, before equipping;
                // heldObject was read earlier, so it is not lost when the hand changes.
                if(interacter.GetWeapon() != null) {
                    Hand.instance.SetItem(interacter.GetWeapon());
                } else {
                    Hand.instance.DestroyHeldItem();
                }

                interacter.SetWeapon(heldObject);
            }
            else if (heldObject.HasTag("hat"))
            {
                // The hat check needs the exact tag "hat", unlike the prefix checks above; an
                // existing hat goes back to the hand.
                if (interacter.GetHat() != null)
                {
                    Hand.instance.SetItem(interacter.GetHat());
                }
                else
                {
                    Hand.instance.DestroyHeldItem();
                }
                interacter.ShowFailMessage("a blessing for mine cap");
                interacter.SetHat(heldObject);
            }
            else
            {
                interacter.ShowFailMessage("i know not what to do with this :/");
            }
        }
        else
        {
            // Play animation
            headAnimator.SetTrigger("Talk");
            interacter.ShowFailMessage("Hail, the player");
        }
    }

    public void OnMouseEnter()
    {
        Hand.instance.SetHoverText("it's you!");
        headAnimator.SetBool("MouseOverItem", Hand.instance.GetItem() != null);
    }

    public void OnMouseExit()
    {
        headAnimator.SetBool("MouseOverItem", false);
    }

    /// <summary>
    /// Runs every frame while hovered, so picking up or dropping an item updates the flag without
    /// the mouse leaving the player.
    /// </summary>
    public void OnMouseStay()
    {
        headAnimator.SetBool("MouseOverItem", Hand.instance.GetItem() != null);
    }
}

/*
 * Defines the data for one possible reaction of a world object, and the generic interactable that
 * picks and runs it. Perform chooses the action whose tag matches a tag on the held item, falling
 * back to the untagged default. It then plays the action's sound, consumes or wears down the held
 * item, hurts or heals the player, runs the action's own Callback and shows its message. When no
 * action applies, the fail message is shown instead.
 */
using System;

[Serializable]
public class Action
{
    public string useItemTag;
    public bool consumeItem;
    public int itemDurabilityDamage;
    public int hurtPlayer;
    public UnityEngine.AudioClip sound;
    public string message;

    public virtual void Callback(Interactable.InteractionContext context, Interactable target)
    {
    }
}

public class GenericInteractable<T> : Interactable where T : Action
{
    public T[] actions;
    public string failMessage;

    /// <summary>
    /// The first action with an empty tag is the default; returns null if there is none.
    /// </summary>
    public T DefaultAction()
    {
        foreach (T action in actions)
        {
            if (action.useItemTag == String.Empty)
            {
                return action;
            }
        }
        
        return null;
    }
    
    public T ChooseAction(T[] actions, Interacter interacter, Item heldItem)
    {
        T defaultAction = DefaultAction();

        foreach (T action in actions)
        {
            if (heldItem != null)
            {
                // A tagged action wins over the default when the held item carries its tag, and
                // the first match in array order is taken.
                if (Array.IndexOf(heldItem.GetTags(), action.useItemTag) != -1)
                {
                    if (action != defaultAction)
                    {
                        return action;
                    }
                }
            }
        }
        
        return DefaultAction();
    }
    
    public override void Perform(Interactable.InteractionContext context)
    {
        T action = ChooseAction(actions, context.interacter, context.heldItem);
        
        if (action != null)
        {
            if (action.sound != null)
            {
                context.interacter.GetComponent<UnityEngine.AudioSource>().PlayOneShot(action.sound);
            }
            
            if (action.consumeItem)
            {
                Hand.instance.DestroyHeldItem();
            }

            if (action.itemDurabilityDamage > 0 && Hand.instance.GetItem() != null)
            {
                Hand.instance.GetItem().durability -= action.itemDurabilityDamage;
                // Durability reaching zero or below removes the held item.
                if (Hand.instance.GetItem().durability <= 0)
                {
                    Hand.instance.DestroyHeldItem();
                }
            }

            if (action.hurtPlayer != 0)
            {
                if (action.hurtPlayer > 0)
                {
                    context.interacter.Hurt(action.hurtPlayer);
                }
                else
                {
                    context.interacter.Heal(-action.hurtPlayer);
                }
            }

            action.Callback(context, this);
            context.interacter.ShowFailMessage(action.message);
        }
        else
        {
            context.interacter.ShowFailMessage(failMessage);
        }
    }
}

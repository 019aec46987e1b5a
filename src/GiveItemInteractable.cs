/*
 * Defines an action that hands the player a copy of an item and can destroy the giving object; the
 * interactable runs it through the generic action chooser.
 */
using UnityEngine;

[System.Serializable]
public class GiveItemAction : Action
{
	public Item item;
	public string itemTemplate;
	public bool destroyGiver;

	public override void Callback(Interactable.InteractionContext context, Interactable interactable)
	{
		Item i = itemTemplate == string.Empty ? item : ItemDatabase.MakeItem(itemTemplate);


		// The item's own pickup sound plays only when the action has no sound of its own.
		if (sound == null)
		{
			Interacter.PlaySound(i.pickupSound);
		}

		Hand.instance.GiveItem(i.Clone());
		if (destroyGiver)
		{
			Object.Destroy(interactable.gameObject);
		}
	}
}

public class GiveItemInteractable : GenericInteractable<GiveItemAction>
{
}

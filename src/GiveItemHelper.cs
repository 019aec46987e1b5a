/*
 * Gives the player a fixed item, or one built from a template name when that is set.
 */
using UnityEngine;

public class GiveItemHelper : MonoBehaviour
{
	public Item item;
	public string itemTemplate;

	public void GiveItem()
	{
		Item i = itemTemplate == string.Empty ? item : ItemDatabase.MakeItem(itemTemplate);
		Hand.instance.GiveItem(i.Clone());
	}
}

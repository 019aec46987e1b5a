/*
 * Holds the player's single item, shows it as a slowly spinning model with its durability, and
 * moves items into the interacter's slot buttons or onto the ground. GiveItem puts a new item in
 * the empty hand, otherwise into the first free slot. SetHoverText starts a coroutine that types
 * text out while the skull animates talking. Other scripts reach it through the static instance
 * set in Start.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Hand : MonoBehaviour
{
	public static Hand instance;
	private Item heldItem = null;

	public Transform itemPosition;
	public GameObject droppedItemPrefab;

	public Text hoverText;
	IEnumerator hoverCoro;
	public Animator hoverTextAnimator;
	public Animator skullAnimator;
	public Animator headAnimator;
	public CanvasGroup durabilityGroup;
	public Text durabilityText;
	string currentHoverText;

	GameObject itemInstance;

	public Interacter interacter;

	private void Start()
	{
		instance = this;
		SetItem(null);
	}

	void Update()
	{
		if (itemInstance != null)
		{
			itemInstance.transform.rotation *= Quaternion.AngleAxis(20 * Time.deltaTime, Vector3.up);
		}

		if (heldItem != null)
		{
			// A durability of 0 hides the counter, so items without wear show nothing.
			durabilityGroup.alpha = heldItem.durability != 0 ? 1 : 0;
			durabilityText.text = "" + heldItem.durability;
		}
		else
		{
			durabilityGroup.alpha = 0;
		}
	}

	public void DestroyHeldItem()
	{
		SetItem(null);
	}
	
	private ItemButton[] itemButtons => interacter.itemButtons;

	public void StoreItem(Item item)
	{
		foreach (var button in itemButtons)
		{
			// Fills the first slot, in button order, that reports no item.
			if (button.GetItem() == null)
			{
				button.SetItem(item);
				return;
			}
		}
		
		interacter.ShowFailMessage("no room for\n" + item.name +",\ndropping :/");
		DropItem(item, interacter.transform.position);
	}

	public void StoreHeldItem()
	{
		StoreItem(heldItem);
		SetItem(null);
	}

	public void SetItem(Item item)
	{
		if (itemInstance != null)
		{
			Destroy(itemInstance);
		}

		heldItem = item;
		if (item != null && item.prefab != null)
		{
			itemInstance = Instantiate(item.prefab, itemPosition.position, Quaternion.identity);
			itemInstance.transform.SetParent(transform);
			// Shows the held model at half size.
			itemInstance.transform.localScale = Vector3.one * .5f;

			headAnimator.SetTrigger("Take");
		}
		else
		{
			itemInstance = null;
		}
	}

	public void GiveItem(Item item)
	{
		if (GetItem() != null)
		{
			StoreItem(item);
		}
		else
		{
			SetItem(item);
		}
	}

	public void SetHoverText(string text)
	{
		hoverTextAnimator.SetBool("Visible", !(text == string.Empty || text == null));

		// Restarting only on new, non-empty text keeps the typing effect from resetting every
		// frame while the same text stays hovered.
		if (currentHoverText != text && text != string.Empty && text != null)
		{
			hoverText.text = string.Empty;
			if (hoverCoro != null)
			{
				StopCoroutine(hoverCoro);
			}

			hoverCoro = IterateHoverText(text);
			StartCoroutine(hoverCoro);
		}
		else
		{
			skullAnimator.SetBool("Talking", false);
		}

		currentHoverText = text;
	}

	IEnumerator IterateHoverText(string text)
	{
		skullAnimator.SetBool("Talking", true);
		float t = 1;
		int len = text.Length - 1;
		while (t > 0)
		{
			// The shown length grows from 0 toward len as t falls from 1; for five letters len is
			// 4, and at t = 0.5 this shows 2 letters.
			int index = (int)Math.Ceiling(len * (1 - t));
			hoverText.text = text.Substring(0, index);
			// t drops by 2 per second, so typing lasts about half a second.
			t -= Time.deltaTime * 2;
			yield return null;
		}

		// The loop never shows the last letter, so the full text is set here.
		hoverText.text = text;
		skullAnimator.SetBool("Talking", false);
		hoverCoro = null;
	}

	public void DropItem(Item item, Vector3 position)
	{
		GameObject dropped = Instantiate(droppedItemPrefab, position, Quaternion.identity);
		DroppedItem component = dropped.GetComponent<DroppedItem>();
		component.SetItem(item);
	
		if (item == heldItem)
		{
			SetItem(null);
		}
		Interacter.PlaySound(item.dropSound);
	}

	public Item GetItem()
	{
		if (heldItem != null)
		{
			// An item with an empty or null name counts as no item.
			if (heldItem.name == string.Empty || heldItem.name == null)
			{
				return null;
			}
		}
		return heldItem;
	}
}

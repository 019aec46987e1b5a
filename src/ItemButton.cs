/*
 * An inventory slot that shows its item as a spinning prefab with a durability badge and swaps its
 * contents with the hand when clicked. The slot can start from an ItemDatabase template id, and
 * Interacter reads and writes it through GetItem and SetItem for checkpoints.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ItemButton : MonoBehaviour
{
    private Item item;
    public String itemTemplate;
    public Interacter interacter;
    public Light spotlight;
    public Transform itemPosition;
    public Animator headAnimator;

    public CanvasGroup durabilityGroup;
    public Text durabilityText;

    public AudioClip dropClip;

    private GameObject itemInstance;

    public void Start()
    {
        // An id missing from the database yields a null item, which leaves the slot empty.
        if (itemTemplate != string.Empty) SetItem(ItemDatabase.MakeItem(itemTemplate));
        spotlight.enabled = false;
    }

    public void Update()
    {
        if (itemInstance != null)
            itemInstance.transform.rotation *= Quaternion.AngleAxis(20 * Time.deltaTime, Vector3.up);

        if (item != null)
        {
            // Durability 0 hides the badge, so items without durability show no number.
            durabilityGroup.alpha = item.durability == 0 ? 0 : 1;
            durabilityText.text = string.Empty + item.durability;
        }
        else
        {
            durabilityGroup.alpha = 0;
        }
    }

    /// <summary>
    /// The previous display object is destroyed even when the new item is null; an item without a
    /// prefab is stored but not shown.
    /// </summary>
    public void SetItem(Item item)
    {
        if (itemInstance != null) Destroy(itemInstance);
        this.item = item;
        if (item != null && item.prefab != null)
        {
            itemInstance = Instantiate(item.prefab, itemPosition.position, Quaternion.identity);
            itemInstance.transform.SetParent(itemPosition);
            itemInstance.transform.localScale = Vector3.one;
        }
        else
        {
            itemInstance = null;
        }
    }

    public Item GetItem()
    {
        if (item != null)
        {
            // A nameless item counts as empty to callers such as checkpoints, though the slot
            // still holds and swaps it.
            if (item.name == string.Empty || item.name == null) return null;
        }
        return item;
    }

    /// <summary>
    /// Swaps slot and hand contents both ways, so an empty hand picks up and an empty slot
    /// receives. The slot item's pickup sound and the hand item's drop sound are played before the
    /// swap.
    /// </summary>
    public void OnMouseDown()
    {
        if (item == null)
        {
            headAnimator.SetTrigger("Inventory");
        }
        Hand hand = Hand.instance;
        Item swap = hand.GetItem();

        AudioSource source = Interacter.instance.GetComponent<AudioSource>();
        if (item != null && item.pickupSound != null) source.PlayOneShot(item.pickupSound);
        if (swap != null && swap.dropSound != null) source.PlayOneShot(swap.dropSound);
        
        hand.SetItem(item);
        SetItem(swap);
    }

    public void OnMouseOver()
    {
        interacter.SetHoverText(item != null ? item.name : string.Empty);
        spotlight.enabled = true;
    }

    public void OnMouseExit()
    {
        interacter.SetHoverText(string.Empty);
        spotlight.enabled = false;
    }
}

/*
 * A world pickup that shows its Item as a spinning model and trades places with whatever Hand
 * holds when the player interacts.
 */
using UnityEngine;

public class DroppedItem : Interactable
{
    public Transform itemPosition;
    public Item item;
    public string itemTemplate;
    private GameObject itemInstance;

    public void Start()
    {
        // A template name wins over an Inspector-assigned item; the assigned item is used only if
        // it has a prefab and a non-empty name.
        if (itemTemplate != string.Empty)
            SetItem(ItemDatabase.MakeItem(itemTemplate));
        else if (item != null && item.prefab != null && item.name != string.Empty && item.name != null)
        {
            SetItem(item);
        }
    }

    public void Update()
    {
        if (itemInstance != null)
            itemInstance.transform.rotation *= Quaternion.AngleAxis(20 * Time.deltaTime, Vector3.up);
    }

    public void SetItem(Item item)
    {
        this.item = item;

        if (itemInstance != null)
            GameObject.Destroy(itemInstance);

        if (item != null)
        {
            itemInstance = GameObject.Instantiate(item.prefab, itemPosition.position, Quaternion.identity);
            itemInstance.transform.SetParent(transform);
            name = this.item.name;
        }
        else
        {
            GameObject.Destroy(this); //disappear when no item
        }
    }

    public override void Perform(InteractionContext context)
    {
        // Swaps with the hand: the hand takes this item and its previous item is shown here
        // instead; with an empty hand the pickup is removed.
        Item newItem = Hand.instance.GetItem();
        Hand.instance.SetItem(item);
        Interacter.PlaySound(item.pickupSound);

        if (newItem != null)
        {
            SetItem(newItem);
            Interacter.PlaySound(newItem.dropSound);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}

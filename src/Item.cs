/*
 * A serializable inventory item whose behaviour comes from a comma-separated tag string: damage_N
 * sets weapon damage, and heal_N and poison_N set health changes. The numbers are parsed from the
 * text after each prefix.
 */
using System;

using UnityEngine;

[Serializable]
public class Item
{
    public GameObject prefab;

    public AudioClip pickupSound;
    public AudioClip dropSound;
    public AudioClip attackSound;

    public string name;
    public string tags;
    public int durability;

    public string[] GetTags()
    {
        // Splits on commas only, with no trimming, so tags must be written without spaces
        // ("heal_3,hat", not "heal_3, hat"); null tags give an empty array.
        return tags != null ? tags.Split(',') : new string[] {};
    }

    /// <summary>
    /// Copies every field; the prefab and sound references are shared, so only the item data is
    /// independent.
    /// </summary>
    public Item Clone()
    {
        return new Item
        {
            prefab = prefab,
            name = name,
            tags = tags,
            durability = durability,
            pickupSound = pickupSound,
            dropSound = dropSound,
            attackSound = attackSound,
        };
    }

    /// <summary>
    /// Any tag beginning with "damage" counts, even without the underscore that GetWeaponDamage
    /// needs.
    /// </summary>
    public bool IsWeapon()
    {
        foreach (var tag in GetTags())
        {
            if (tag.StartsWith("damage"))
            {
                return true;
            }
        }
        return false;
    }

    public bool HasTag(string tag)
    {
        return Array.IndexOf(GetTags(), tag) != -1;
    }

    public string GetTagStartingWith(string intro)
    {
        foreach (var tag in GetTags())
        {
            if (tag.StartsWith(intro))
            {
                return tag;
            }
        }
        return null;
    }

    public bool HasTagStartingWith(string intro)
    {
        return GetTagStartingWith(intro) != null;
    }

    /// <summary>
    /// Tags "hat,damage_4" return 4, and no damage_ tag returns 1; a non-numeric suffix makes
    /// int.Parse throw.
    /// </summary>
    public int GetWeaponDamage()
    {
        foreach (var tag in GetTags())
        {
            if (tag.StartsWith("damage_"))
            {
                return int.Parse(tag.Replace("damage_", string.Empty));
            }
        }
        return 1;
    }

    /// <summary>
    /// Returns the number after the first tag with the prefix, e.g. "heal_5" with "heal_" gives 5,
    /// or 0 when no tag matches.
    /// </summary>
    public int GetTagValue(string tagPrefix)
    {
        var tag = GetTagStartingWith(tagPrefix);
        if (tag != null)
        {
            return int.Parse(tag.Replace(tagPrefix, string.Empty));
        }
        return 0;
    }

    public int GetHealAmount() {
        return GetTagValue("heal_");
    }

    public int GetPoisonAmount() {
        return GetTagValue("poison_");
    }
}

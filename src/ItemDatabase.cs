/*
 * Builds item templates once from the "items" JSON text resource and caches them in a static array
 * that later calls reuse. MakeItem looks up a template by id and returns a clone, so handed-out
 * items never share state with the template or with each other.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemTemplate {
    public string id;
    public Item item;
}

public class SoundTemplate {
}

public class ItemDatabase
{
    public static ItemTemplate[] templates;

    /// <summary>
    /// Returns null when the entry lacks the key; when the path names no loadable resource of type
    /// T, it logs an error and returns null.
    /// </summary>
    private static T LoadResource<T>(JSONObject json, string key) where T : UnityEngine.Object
    {
        var prefabJson = json[key];
        if (prefabJson != null)
        {
            var resource = Resources.Load<T>(prefabJson.str);
            if (resource != null)
            {
                return resource;
            }
            else
            {
                Debug.LogError("Couldn't load resource: " + prefabJson.str);
                return null;
            }
        }
        return null;
    }

    public static ItemTemplate[] GetTemplates()
    {
        if (templates == null)
        {
            var jsonText = Resources.Load<TextAsset>("items").text;
            var json = new JSONObject(jsonText);

            var builder = new List<ItemTemplate>();

            foreach (var e in json.list)
            {
                var template = new ItemTemplate();
                var item = new Item();

                item.name = e["name"].str;
                // The JSON number is cast to int, which drops any fraction.
                item.durability = (int) e["durability"].n;
                item.tags = e["tags"].str;
                item.prefab = LoadResource<GameObject>(e, "prefab");
                // A prefab is required; a missing one aborts the whole load and leaves templates
                // null, so the next call tries again.
                if (item.prefab == null) throw new System.Exception("Couldn't find prefab: " + e["prefab"]);

                item.pickupSound = LoadResource<AudioClip>(e, "pickup_sound");
                item.dropSound  = LoadResource<AudioClip>(e, "drop_sound");
                item.attackSound  = LoadResource<AudioClip>(e, "attack_sound");

                template.id = e["id"].str;
                template.item = item;
                
                builder.Add(template);
            }

            templates = builder.ToArray();
        }

        return templates;
    }

    /// <summary>
    /// A linear search; when ids repeat, the first matching template wins.
    /// </summary>
    public static ItemTemplate GetTemplate(string id)
    {
        foreach (var template in GetTemplates())
        {
            if (template.id == id) return template;
        }
        return null;
    }

    public static Item MakeItem(string id)
    {
        var template = GetTemplate(id);
        if (template != null) return template.item.Clone();

        Debug.LogError("Couldn't find item with ID \"" + id + "\"");
        return null;
    }
}

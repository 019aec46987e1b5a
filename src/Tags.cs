/*
 * Stores a comma-separated tag string on an object and splits it on demand.
 */
using UnityEngine;
using System;

public class Tags : MonoBehaviour
{
    public string tags;

    public string[] AsArray()
    {
        return tags.Split(',');
    }
}

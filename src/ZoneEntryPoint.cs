/*
 * Looks up an active entry point by id, falling back to the first one found with a warning, and
 * returns null only if none exist.
 */
using UnityEngine;

public class ZoneEntryPoint : MonoBehaviour {
    public string id;

    public static ZoneEntryPoint FindByName(string name) {
        ZoneEntryPoint[] points = FindObjectsOfType<ZoneEntryPoint>();
        foreach (ZoneEntryPoint p in points) {
            if (p.id == name) {
                return p;
            }
        }
        if (points.Length > 0) {
            Debug.LogWarning("Couldn't find zone entry point \"" + name + "\"");
            return points[0];
        }
        return null;
    }
}

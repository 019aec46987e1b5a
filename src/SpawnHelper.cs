/*
 * Spawns the template or a passed object at targetLocation, or the template at a passed transform,
 * always with identity rotation.
 */
using UnityEngine;

public class SpawnHelper : MonoBehaviour
{
    public GameObject template;
    public Transform targetLocation;

    public void Spawn() {
        Instantiate(template, targetLocation.position, Quaternion.identity);
    }

    public void SpawnThing(GameObject thing) {
        Instantiate(thing, targetLocation.position, Quaternion.identity);
    }

    public void SpawnAt(Transform location) {
        Instantiate(template, location.position, Quaternion.identity);
    }
}

/*
 * Teleports any Interacter that enters this trigger, except while a zone change is settling, so
 * arriving inside the trigger does not move the player again.
 */
using UnityEngine;

public class TouchTeleporter : MonoBehaviour
{
    public Transform targetLocation;

    public void OnTriggerEnter(Collider other)
    {
        var interacter = other.GetComponent<Interacter>();
        if (interacter != null && !interacter.isZoning)
        {
            interacter.TeleportTo(targetLocation);
        }
    }
}

/*
 * Forwards teleport requests to the active Interacter, which fades out, moves the player and fades
 * back in.
 */
using UnityEngine;

public class TeleportHelper : MonoBehaviour
{
    public Transform target;

    public void Teleport()
    {
        TeleportTo(target);
    }

    public void TeleportTo(Transform target)
    {
        Interacter.instance.TeleportTo(target);
    }
}

/*
 * Links a collider to the Interactable that Screen uses when the hit object has none of its own.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
public class InteractionCollider : MonoBehaviour
{
    public Interactable interactable;
}

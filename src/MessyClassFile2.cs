/*
 * Three interactable behaviours: PhysicsBonker pushes its rigidbody away from the player,
 * TeleportAction sends the player to a fixed transform with a fade, and PlaceThingAction spawns a
 * prefab at the clicked point. The last two are wrapped as GenericInteractable components.
 */
using UnityEngine;
using System;

public class PhysicsBonker : Interactable
{
    public float strength;

    public override void Perform(InteractionContext context)
    {
        // Keeps only the horizontal direction and adds a fixed upward 2: direction (1,0,0) becomes
        // (1,2,0), normalised to about (0.45,0.89,0), times strength. VelocityChange ignores mass.
        var targetVector = (transform.position - context.interacter.transform.position).normalized;
        var force = new Vector3(targetVector.x, 2, targetVector.z).normalized * strength;
        GetComponent<Rigidbody>().AddForce(force, ForceMode.VelocityChange);
    }
}

[Serializable]
public class TeleportAction : Action
{
    public Transform targetLocation;

    public override void Callback(Interactable.InteractionContext context, Interactable interactable)
    {
        context.interacter.TeleportTo(targetLocation);
    }
}

public class Teleporter : GenericInteractable<TeleportAction> {}

[Serializable]
public class PlaceThingAction : Action
{
    public GameObject prefab;

    public override void Callback(Interactable.InteractionContext context, Interactable target)
    {
        // context.position is the world point that the click ray hit in Screen.
        UnityEngine.Object.Instantiate(prefab, context.position, Quaternion.identity);
    }
}

public class PlaceThingInteractable : GenericInteractable<PlaceThingAction> {}

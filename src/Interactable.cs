/*
 * Base for usable world objects; Perform gets the user, their held item and a position.
 */
using UnityEngine;

public class Interactable : MonoBehaviour
{
	public class InteractionContext
	{
		public Interacter interacter;
		public Item heldItem;
		public Vector3 position;
	}

	public new string name;
	public virtual void Perform(InteractionContext context)
	{
		
	}
}

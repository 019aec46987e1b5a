/*
 * Gives AdvancedBillboard this object's Camera once at startup.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class EveryonesFavoriteCamera : MonoBehaviour
{
	void Start()
	{
		AdvancedBillboard.camera = GetComponent<Camera>();
	}
}

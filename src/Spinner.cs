/*
 * Rotates target by delta Euler degrees in its local frame every frame, so the speed depends on
 * frame rate.
 */
using UnityEngine;

public class Spinner : MonoBehaviour
{
	public Transform target;
	public Vector3 delta;

	void Update() {
		target.localRotation = target.localRotation * Quaternion.Euler(delta);
	}
}

/*
 * Turns its object about the vertical axis each frame so that it faces the camera that
 * EveryonesFavoriteCamera hands over.
 */
using UnityEngine;

public class AdvancedBillboard : MonoBehaviour
{
	public static Camera camera;

	void Update()
	{
		if (camera == null) return;
		Vector3 toCamera = camera.transform.position - transform.position;
		Vector3 angles = transform.eulerAngles;
		angles.y = Mathf.Atan2(toCamera.x, toCamera.z) * Mathf.Rad2Deg;
		transform.eulerAngles = angles;
	}
}

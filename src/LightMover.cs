/*
 * Each frame moves the target to the world point under the mouse, distance units in front of the
 * camera.
 */
using UnityEngine;

public class LightMover : MonoBehaviour
{
    public Camera camera;
    public Transform targetTransform;
    public float distance; 

    public void Update()
    {
        targetTransform.position = camera.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, distance));
    }
}

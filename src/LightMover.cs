using UnityEngine;

public class LightMover : MonoBehaviour
{
    public Camera camera;
    public Transform targetTransform;
    public float distance; 

    public void Update()
    {
        Vector3 target = camera.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0, distance));
        targetTransform.position = target;
    }
}

/*
 * Stand-in for the Unity engine: axis-aligned box colliders and raycasts, the character controller,
 * rigidbodies, collisions and perspective cameras.
 */
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// This moves only along x and z, scaled by deltaTime, with no gravity and no collisions.
        /// Unity's SimpleMove applies gravity.
        /// </summary>
        public void SimpleMove(Vector3 speed) => transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
    }

    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        /// <summary>
        /// Mass is taken as 1 here, whereas Unity divides Force and Impulse by the body's mass.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Impulse ? force : force * Time.deltaTime;

        public void AddTorque(Vector3 torque) => angularVelocity += torque * Time.deltaTime;
    }

    public struct ContactPoint
    {
        public Vector3 normal;
    }

    public class Collision
    {
        public ContactPoint[] contacts;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public Vector2 textureCoord;
        public float distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // The nearest enabled box that the ray enters within maxDistance; a box the ray starts in is not hit.
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, int layerMask = DefaultRaycastLayers)
        {
            hit = default;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0) continue;
                // The box's rotation is ignored, so every box counts as aligned with the world
                // axes. Unity uses the collider's orientation.
                var size = Vector3.Scale(box.transform.lossyScale, box.size);
                var min = box.transform.position + Vector3.Scale(box.transform.lossyScale, box.center) - size / 2;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int face = -1;
                for (int axis = 0; axis < 3; axis++)
                {
                    float origin = ray.origin[axis], direction = ray.direction[axis];
                    if (Math.Abs(direction) < 1e-8f)
                    {
                        if (origin < min[axis] || origin > min[axis] + size[axis]) exit = float.NegativeInfinity;
                        continue;
                    }
                    float t1 = (min[axis] - origin) / direction, t2 = (min[axis] + size[axis] - origin) / direction;
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > enter) { enter = t1; face = axis; }
                    exit = Math.Min(exit, t2);
                }
                if (face < 0 || enter > exit || enter < 0 || enter > maxDistance || (hit.collider != null && enter >= hit.distance)) continue;
                var point = ray.origin + ray.direction * enter;
                var normal = Vector3.zero;
                normal[face] = -Math.Sign(ray.direction[face]);
                hit = new RaycastHit
                {
                    collider = box, point = point, normal = normal, distance = enter,
                    textureCoord = new Vector2((point.x - min.x) / size.x, (point.y - min.y) / size.y),
                };
            }
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public int pixelWidth = 640;
        public int pixelHeight = 480;

        public Vector3 ViewportToScreenPoint(Vector3 position) => new Vector3(position.x * pixelWidth, position.y * pixelHeight, position.z);
        public Ray ScreenPointToRay(Vector3 position) => new Ray(transform.position, Direction(position));
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + Direction(position) * position.z;

        private Vector3 Direction(Vector3 screen)
        {
            float tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var local = new Vector3((2 * screen.x / pixelWidth - 1) * tan * pixelWidth / pixelHeight, (2 * screen.y / pixelHeight - 1) * tan, 1);
            return (transform.rotation * local).normalized;
        }
    }
}

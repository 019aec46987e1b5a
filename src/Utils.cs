/*
 * Static helpers: coroutines that fade a CanvasGroup, type out text and move a transform frame by
 * frame, plus physics turning and ground-contact checks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Utils {
    public static IEnumerator FadeCanvasGroup(CanvasGroup group, float time, bool fadeIn) {
        float t = 1;
        while(t > 0) {
            // t falls from 1 to 0 over time seconds, and the floor avoids dividing by zero; with
            // time 2 at 60 fps that is about 120 frames.
            t -= Time.deltaTime / Mathf.Max(time, 0.00001f);
            group.alpha = fadeIn ? 1-t : t;
            yield return null;
        }
    }

    public static IEnumerator TweenText(Text text, string target, float speed) {
        int cur = 0;
        float t = target.Length;

        while(cur < target.Length) {
            // t counts down the characters still hidden at speed per second; for "Hello" with t at
            // 3.5, two characters show.
            cur = target.Length - (int)Mathf.Max(t, 0);
            text.text = target.Substring(0, cur);
            t -= Time.deltaTime * speed;
            yield return null;
        }
        text.text = target;
    }

    public static void PhysicsFaceTowards(Rigidbody rigidbody, Vector3 position, float force) {
        Vector3 dir = (position - rigidbody.transform.position).normalized;
        Vector3 axis;
        float angle;
        Quaternion.FromToRotation(rigidbody.transform.forward, dir).ToAngleAxis(out angle, out axis);
        // ToAngleAxis gives degrees, so torque grows with the angle between forward and the target
        // direction.
        rigidbody.AddTorque(axis * angle * force);
    }

    public static bool IsStandingOn(Collision collision) {
        foreach (ContactPoint contact in collision.contacts) {
            // A dot above 0.75 means the contact normal is within about 41 degrees of straight up.
            if (Vector3.Dot(contact.normal, Vector3.up) > 0.75f) {
                return true;
            }
        }
        return false;
    }

    public static IEnumerator MoveTo(Transform moved, Vector3 targetLocation, float speed, Vector3 axes) {
        bool done = false;
        while(!done) {
            Vector3 delta = targetLocation - moved.position;
            // axes masks the move, e.g. (1,0,1) ignores height; the last step snaps onto the
            // target.
            delta.x = delta.x * axes.x;
            delta.y = delta.y * axes.y;
            delta.z = delta.z * axes.z;
            if(delta.magnitude < speed * Time.deltaTime) {
                moved.position = moved.position + delta;
                done = true;
            } else {
                moved.position = moved.position + delta.normalized * speed * Time.deltaTime;
            }
            yield return null;
        }
    }
}

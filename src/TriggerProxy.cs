/*
 * Relays this object's trigger callbacks to the target GameObject, so a collider elsewhere can
 * drive the target's handlers.
 */
using UnityEngine;

public class TriggerProxy : MonoBehaviour {
    public GameObject target;

    public void OnTriggerEnter(Collider other) {
        // No error is raised if target has no matching method.
        target.SendMessage("OnTriggerEnter", other, SendMessageOptions.DontRequireReceiver);
    }

    public void OnTriggerExit(Collider other) {
        target.SendMessage("OnTriggerExit", other, SendMessageOptions.DontRequireReceiver);
    }

    public void OnTriggerStay(Collider other) {
        target.SendMessage("OnTriggerStay", other, SendMessageOptions.DontRequireReceiver);
    }
}

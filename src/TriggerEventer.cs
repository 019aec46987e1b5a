/*
 * Turns trigger callbacks into inspector-wired UnityEvents, firing only when the other collider's
 * GameObject carries an Interacter component.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerEventer : MonoBehaviour {
    public UnityEvent enterEvent;
    public UnityEvent exitEvent;
    public UnityEvent stayEvent;

    public void OnTriggerEnter(Collider other) {
        if (other.GetComponent<Interacter>() != null) {
            this.enterEvent.Invoke();
        }
    }

    public void OnTriggerExit(Collider other) {
        if(other.GetComponent<Interacter>() != null) {
            this.exitEvent.Invoke();
        }
    }

    /// <summary>
    /// Fires on every physics step while an Interacter stays inside the trigger.
    /// </summary>
    public void OnTriggerStay(Collider other) {
        if (other.GetComponent<Interacter>() != null) {
            this.stayEvent.Invoke();
        }
    }
}

/*
 * Lets an interactable run inspector-wired UnityEvents, ignoring the interaction context and
 * interactable.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityAction : Action {
    public UnityEvent unityEvent;

    public override void Callback(Interactable.InteractionContext context, Interactable interactable) {
        this.unityEvent.Invoke();
    }
}

public class UnityEventInteractable : GenericInteractable<UnityAction> {

}

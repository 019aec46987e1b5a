/*
 * Small actions for UnityEvents to call on this object, its components and children, or the
 * Interacter's audio.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class UnityEventHelper : MonoBehaviour {
    public void Destroy(GameObject target) { UnityEngine.Object.Destroy(target); }
    public void DestroyMe() { Destroy(gameObject); }
    public void ToggleEnabled(string componentName) {
        Component c = GetComponent(componentName);
        // Renderer is not a Behaviour, so the first cast fails for renderers and the catch toggles
        // them instead.
        try {
            var b = (Behaviour)c;
            b.enabled = !b.enabled;
        } catch (InvalidCastException) {
            var r = (Renderer)c;
            r.enabled = !r.enabled;
        }
    }
    public void PlaySound(AudioClip clip) { Interacter.instance.GetComponent<AudioSource>().PlayOneShot(clip); }

    public void DestroyAllChildren() {
        // Destruction is deferred to the end of the frame, so childCount stays fixed during this
        // loop.
        for(int i = 0; i < transform.childCount; ++i) {
            Destroy(transform.GetChild(i).gameObject);
        }
    }

    public void FlipX() {
        SpriteRenderer r = GetComponent<SpriteRenderer>();
        r.flipX = !r.flipX;
    }
}

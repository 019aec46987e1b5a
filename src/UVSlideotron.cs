/*
 * Scrolls a material's main texture offset by delta units per second.
 */
using UnityEngine;

public class UVSlideotron : MonoBehaviour {
    public Material targetMaterial;
    public Vector2 delta;

    void Update() {
        targetMaterial.mainTextureOffset += (delta * Time.deltaTime);
    }
}

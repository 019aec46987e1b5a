/*
 * Replacement for the third-party first-person walking controller: each frame it walks the
 * player's CharacterController from the Horizontal and Vertical axes, in the direction the player
 * faces, unless movement is paused.
 */
using UnityEngine;

[RequireComponent(typeof(CharacterController))]
public class FirstPersonDrifter : MonoBehaviour
{
    private const float walkSpeed = 6.0f;
    public bool movementPaused;

    void Update()
    {
        if (movementPaused) return;
        var input = new Vector3(Input.GetAxis("Horizontal"), 0, Input.GetAxis("Vertical"));
        GetComponent<CharacterController>().SimpleMove(transform.rotation * input * walkSpeed);
    }
}

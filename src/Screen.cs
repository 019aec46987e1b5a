/*
 * Turns mouse input on a surface that shows textureCamera's image into world interaction. A
 * main-camera ray must first hit this object's collider, and its texture coordinate becomes a ray
 * from textureCamera. Whatever that second ray hits is hovered, clicked, or used as a floor to
 * drop the held item on.
 */
using UnityEngine;

public class Screen : MonoBehaviour
{
    public Interacter interacter;
    public Hand hand;
    public LayerMask interactLayerMask;
    public Camera mainCamera;
    public Camera textureCamera;
    public float interactDistance;

    public void OnMouseOver()
    {
        var collider = GetComponent<Collider>();
        var mouseRay = mainCamera.ScreenPointToRay(Input.mousePosition);

        RaycastHit hit;
        // If the first collider under the cursor is some other one, nothing is updated and the
        // last hover text stays.
        if (Physics.Raycast(mouseRay, out hit, 100f))
        {
            if (hit.collider == collider)
            {
                // Get interactable from screen position
                var uv = new Vector3(hit.textureCoord.x, hit.textureCoord.y, 0);
                // textureCoord is only filled in for MeshColliders, so the screen needs one; UV
                // (0.5,0.5) maps to the centre of textureCamera's view.
                var screenPosition = textureCamera.ViewportToScreenPoint(uv);

                var textureRay = textureCamera.ScreenPointToRay(screenPosition);

                // Only layers in interactLayerMask within interactDistance count.
                if (Physics.Raycast(textureRay, out hit, interactDistance, interactLayerMask))
                {
                    var interactable = hit.collider.gameObject.GetComponent<Interactable>();
                    // Falls back to an InteractionCollider proxy when the hit object has no
                    // Interactable itself.
                    if (interactable == null)
                    {
                        var coll = hit.collider.gameObject.GetComponent<InteractionCollider>();
                        interactable = coll == null ? null : coll.interactable;
                    }
                    if (interactable != null)
                    {
                        interacter.HoverInteractable(interactable);
                        if (Input.GetMouseButtonDown(0))
                        {
                            interacter.ClickInteractable(interactable, hit.point);
                        }
                    }
                    else
                    {
                        interacter.HoverInteractable(null);
                        // If we clicked the floor
                        if (Vector3.Dot(hit.normal, Vector3.up) > 0.8f 
                            && hand.GetItem() != null
                            && Input.GetMouseButtonDown(0)
                            && hand.GetItem() != null)
                        {
                            // A floor is a surface whose normal is within about 37 degrees of
                            // straight up (dot above 0.8); the item lands at the hit point.
                            hand.DropItem(hand.GetItem(), hit.point);
                        }
                    }
                }
                else
                {
                    interacter.HoverInteractable(null);
                }
            }
        }
    }

    public void OnMouseExit()
    {
        hand.SetHoverText(string.Empty);
    }
}

/*
 * On interaction, shows a message through the interacter's fail-message display, then sends it to
 * targetZone at zoneInPoint.
 */
using UnityEngine;

public class ZoneLineInteractable : Interactable {
    public string targetZone;
    public string zoneInPoint;
    public override void Perform(InteractionContext context) {
        context.interacter.ShowFailMessage("younder i travail...");
        context.interacter.ChangeZone(targetZone, zoneInPoint);
    }
}

/*
 * The dialog box: its object is shown while the player is in a dialog and hidden otherwise.
 */
using UnityEngine;

public class DialogUI : MonoBehaviour
{
	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}

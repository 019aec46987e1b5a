/*
 * Fires the callback once every listed object has been destroyed; an empty list never fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class FleeIfGone : MonoBehaviour
{
	public GameObject[] checkers;
	public UnityEvent callback;

	public void Update()
	{
		if (checkers.Length == 0)
		{
			return;
		}
		
		foreach (GameObject check in checkers)
		{
			if (check != null)
			{
				return;
			}
		}
		
		callback.Invoke();
		// Disabling stops Update, so the callback fires only once.
		enabled = false;
	}
}

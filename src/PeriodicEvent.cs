/*
 * Invokes a UnityEvent repeatedly, with random delays drawn from timerCurve and scaled by
 * timerScale.
 */
using UnityEngine;

public class PeriodicEvent : MonoBehaviour
{
	public UnityEngine.Events.UnityEvent unityEvent;
	public AnimationCurve timerCurve;
	public float timerScale;
	
	private float t;

	public void Start() {
		// The first delay is multiplied by a second random factor so copies do not fire in step;
		// curve value 0.5 and scale 4 give 2 s, and a factor of 0.25 leaves 0.5 s.
		t = timerCurve.Evaluate(UnityEngine.Random.value) * timerScale;
		t *= UnityEngine.Random.value;
	}

	public void Update() {
		t -= Time.deltaTime;
		if (t <= 0f) {
			unityEvent.Invoke();
			t = timerCurve.Evaluate(UnityEngine.Random.value) * timerScale;
		}
	}
}

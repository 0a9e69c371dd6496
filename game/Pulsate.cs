/*
 * Oscillates the particle system's start size between pulsateMinValue and pulsateMaxValue, one
 * sweep each pulsateDuration seconds.
 */
using UnityEngine;

public class Pulsate : MonoBehaviour {

	public float pulsateDuration;
	public float pulsateMinValue;
	public float pulsateMaxValue;

	ParticleSystem pSystem;
	float pulsateStrength;

	void Awake () {
		pSystem = GetComponent<ParticleSystem>();
	}

	void Update () {
		pulsateStrength = Mathf.PingPong(Time.time, (pulsateDuration)) / (pulsateDuration); // is in float interval 0.0 - 1.0
		// E.g. duration 2 at time 3: PingPong gives 1, divided by 2 is 0.5, halfway between min
		// and max.
		pulsateStrength = Mathf.Lerp(pulsateMinValue, pulsateMaxValue, Mathf.InverseLerp(0f, 1f, pulsateStrength));
		pSystem.startSize = pulsateStrength;
	}
}

/*
 * Keeps the first instance alive across scene loads and immediately destroys any later duplicate
 * object.
 */
using UnityEngine;

public class DestroySecondInstance : MonoBehaviour {
	public static DestroySecondInstance inst;

	void Awake() {
		if (inst) {
			DestroyImmediate(gameObject);
		} else {
			DontDestroyOnLoad(gameObject);
			inst = this;
		}
	}
}

/*
 * Shows and hides a TutorialHand based on the state of domino pieces, or on whether a collider on
 * this object is enabled. Update polls every frame. A Fallen deactivation piece hides the hand and
 * stops all further polling. The chosen activation condition starts one delayed activation, and
 * coroutineLaunched keeps that to a single launch. Sparks activation can only fire once the
 * collider has been fetched, one second after Start.
 */
using UnityEngine;
using System.Collections;

public class ControlTutorialHand : MonoBehaviour {

	public GameObject tutorialHandGO;
	public ActivationType activationType;
	public GameObject activationObject;
	public DeactivationType deactivationType;
	public GameObject deactivationObject;
	public float activationDelay;

	bool coroutineLaunched;
	TutorialHand tutorialHand;
	DominoData dDataActivation;
	DominoData dDataDeactivation;
	Collider sparksCollider;
	bool activeUpdate = true;

	public enum ActivationType {Floating, Standing, Sparks}
	public enum DeactivationType {Fallen, Sparks}

	void Awake () {
		tutorialHand = tutorialHandGO.GetComponent<TutorialHand>();
		// With no object assigned, this GameObject supplies the DominoData, so it must carry one
		// for the Floating, Standing and Fallen checks in Update.
		if (activationObject == null) {
			activationObject = this.gameObject;
		}
		if (deactivationObject == null) {
			deactivationObject = this.gameObject;
		}

		dDataActivation = activationObject.GetComponent<DominoData>();
		dDataDeactivation = deactivationObject.GetComponent<DominoData>();
	}

	void Start () {
		if (deactivationType == DeactivationType.Sparks || activationType == ActivationType.Sparks) {
			StartCoroutine(GetSparksCollider());
		}
	}

	IEnumerator GetSparksCollider () {
		// The lookup waits one second of scaled time; until then Sparks activation cannot fire and
		// OnDisable leaves the hand alone.
		yield return new WaitForSeconds(1f);
		sparksCollider = GetComponent<Collider>();
	}

	void OnDisable () {
		if (sparksCollider != null && tutorialHand != null) {
			tutorialHand.DeactivateHand();
		}
	}

	void Update () {
		if (!activeUpdate) {
			return;
		}
		switch (deactivationType) {
			case DeactivationType.Fallen:
				if (dDataDeactivation.dominoState == DominoState.Fallen) {
					tutorialHand.DeactivateHand();
					// Clearing activeUpdate ends all polling, activation included, and makes a
					// pending ActivateWithDelay skip showing the hand.
					activeUpdate = false;
				}
				break;
		}

		switch (activationType) {
			case ActivationType.Floating:
				if (dDataActivation.dominoState == DominoState.Floating &&
					coroutineLaunched == false) {
					
					StartCoroutine(ActivateWithDelay());
					// Set in the same frame as the launch, so later frames never start a second
					// coroutine; nothing resets it.
					coroutineLaunched = true;
				}
				break;
			case ActivationType.Standing:
				if (dDataActivation.dominoState == DominoState.Standing &&
					coroutineLaunched == false) {
					
					StartCoroutine(ActivateWithDelay());
					coroutineLaunched = true;
				}
				break;
			case ActivationType.Sparks:
				if (sparksCollider != null && sparksCollider.enabled == true && coroutineLaunched == false) {
					StartCoroutine(ActivateWithDelay());
					coroutineLaunched = true;
				}
				break;
		}
	}

	/// <summary>
	/// The delay uses scaled time, so a paused time scale also pauses the countdown; a piece that
	/// fell meanwhile keeps its hand hidden.
	/// </summary>
	IEnumerator ActivateWithDelay () {
		yield return new WaitForSeconds(activationDelay);
		if (activeUpdate) {
			tutorialHand.ActivateHand();
		}
	}
}

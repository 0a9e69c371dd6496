/*
 * Keeps an enemy's chase target list in step with floatable dominoes entering and leaving this
 * trigger volume, and switches the enemy between chasing and patrolling.
 */
using UnityEngine;

/// <summary>
/// In the meantime, just attach to the chase sphere, not to the enemy itself.
/// </summary>
public class ChaseZone : MonoBehaviour {

	public GameObject enemy;
	private GoalMovement goalMovement;

	void Awake() {
		goalMovement = enemy.GetComponent<GoalMovement>();
	}

	void OnTriggerExit(Collider other) {
		DominoData_Floatable dData = other.GetComponent<DominoData_Floatable>();
		// Colliders without floatable domino data are ignored, as are all dominoes if the enemy
		// has no GoalMovement.
		if (dData != null && goalMovement != null) {
			goalMovement.targets.Remove(other.gameObject);
			// Patrolling resumes only once the last tracked domino has left.
			if (goalMovement.targets.Count < 1) {
				goalMovement.SetChasing(false);
			}
		}
	}

	void OnTriggerEnter(Collider other) {
		DominoData_Floatable dData = other.GetComponent<DominoData_Floatable>();
		if (dData != null && goalMovement != null) {
			if (!goalMovement.isChasing) {
				goalMovement.SetChasing(true);
			}
			goalMovement.targets.Add(other.gameObject);
		}
	}
}

/*
 * Steers a rigidbody through the children of goalsParent in order, looping back to the first. It
 * aims from where its current velocity would carry it in 1.5 seconds and pushes toward the goal;
 * force ramps up over the first second, is constant until 4 seconds, then grows much larger, and
 * speed is capped at maxSpeed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A script to follow a set of goals
/// This updates the origin path slightly into the future to allow smooth goal changing
/// </summary>
public class FollowPath : MonoBehaviour {

    public bool doOrient;
    public GameObject goalsParent; //goals should be the children of goalsParent

    private float levelTime;

	public float steerSpeed = 3.0f;
	public float maxSpeed = 5.0f;

	private List<GameObject> goals = new List<GameObject>();

	private int currentGoalIndex;

	private Vector3 goalPosition;
	private Vector3 myVelocity = Vector3.zero;

    private Rigidbody rigidBody;

    void Awake() {
        rigidBody = GetComponent<Rigidbody>();
        for (int i = 0, childCount = goalsParent.transform.childCount; i < childCount; i++) {
            goals.Add(goalsParent.transform.GetChild(i).gameObject);
        }
    }

	void Start() {
		// Needs at least one goal; launches toward it at 5 units per second.
		rigidBody.velocity = (goals[0].transform.position - transform.position).normalized * 5;
        levelTime = Time.time;
    }

    void FixedUpdate() {
        if (Time.timeScale <= 0) return; //DISABLE if the game has been paused

        // Wraps here because the index is advanced after it is read below.
        if (currentGoalIndex > goals.Count - 1) {
			currentGoalIndex = 0;
		}
		goalPosition = goals[currentGoalIndex].transform.position;

		// Within 3 units (squared distance under 9), the next goal is used from the next step on.
		if ((goalPosition - transform.position).sqrMagnitude < 3*3) {
			currentGoalIndex ++;
		}

		myVelocity = rigidBody.velocity;
		Vector3 predictedPosition = transform.position + myVelocity * 1.5f;
		Vector3 desiredVelocity = goalPosition - predictedPosition;

		desiredVelocity = desiredVelocity.normalized * steerSpeed * Time.deltaTime;

        if (Time.time - levelTime <= 1.0f) {
            // For example, 0.5 seconds after Start, the multiplier is 10000, half the 20000 used
            // until 4 seconds.
            rigidBody.AddForce(desiredVelocity * Mathf.Lerp(0, 20000, Mathf.InverseLerp(0, 1, Time.time - levelTime)));
        } else if (Time.time - levelTime > 1.0f && Time.time - levelTime <= 4) {
            rigidBody.AddForce(desiredVelocity * 20000);
        } else if (Time.time - levelTime > 4) {
            // After 4 seconds the multiplier is 400000, twenty times the middle phase.
            rigidBody.AddForce(desiredVelocity * 200 * 2000);
        }
		
		// Clamped after the force is added, so the speed never exceeds maxSpeed.
		rigidBody.velocity = Vector3.ClampMagnitude(rigidBody.velocity, maxSpeed);

		if (doOrient) {
			transform.forward = rigidBody.velocity.normalized;
		}

	}

}

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A class to move an enemy around its natural patrol points, or to chase dominoes which get within its chase range. 
/// Comes bundled with all sorts of cool animation events and utility functions.
/// </summary>
public class GoalMovement : MonoBehaviour {

    public float walkSpeed = 2f;
    public float runSpeed = 4f;
    public string walkAnim = "walk";
    public string runAnim = "run";
    public string jumpAnim = "agressiveJumpBite";
    public GameObject patrolPointsParent;

    [HideInInspector]
    public bool isChasing;
    /// <summary>
    /// nbOfTargets is never read or written here.
    /// </summary>
    [HideInInspector]
    public int nbOfTargets;
    [HideInInspector]
    public List<GameObject> targets;

    private bool isJumping;
    private List<Vector3> patrolPoints;
    private int patrolPointsIndex;

    private NavMeshAgent agent;
    private Animation anim;

    void Awake() {
        agent = GetComponent<NavMeshAgent>();
        anim = GetComponent<Animation>();
        targets = new List<GameObject>();
        patrolPoints = new List<Vector3>();
        // Needs at least one patrol child, or PickGoal indexes an empty list.
        for (int i = 0; i < patrolPointsParent.transform.childCount; i++) {
            patrolPoints.Add(patrolPointsParent.transform.GetChild(i).position);
        }
        // Start picks twice (SetChasing, then PickGoal), so from -1 its first goal is index 1.
        patrolPointsIndex = -1;
    }

    void Start() {
        SetChasing(false);
        isJumping = false;
        PickGoal();
    }
    
    void PickGoal() {
        // Advances before use and wraps to 0 past the last point.
        patrolPointsIndex++;
        if (patrolPointsIndex > patrolPoints.Count - 1) {
            patrolPointsIndex = 0;
        }
        agent.destination = patrolPoints[patrolPointsIndex];
    }

	public void SetChasing(bool doChase) {
		if (doChase) {
			agent.speed = runSpeed;
			anim.CrossFade(runAnim, 0.5f);
			isChasing = true;
		} else {
			agent.speed = walkSpeed;
			anim.CrossFade(walkAnim, 0.5f);
			isChasing = false;
			// Dropping the chase always sends the enemy on to the next patrol point, not back to
			// the one it left.
			PickGoal();
		}
	}

    //for animation events in the enemy's set-eating animation
    void SetJumpStateFalse() {
        isJumping = false;
        if (isChasing) {
            anim.CrossFade(runAnim, 0.25f);
        } else {
            anim.CrossFade(walkAnim, 0.25f);
        }
    }

    void Update() {
        if (isChasing) {
            // Inactive targets are removed each frame, since ChaseZone only hears trigger exits.
            List<GameObject> newTargets = new List<GameObject>();
            for (int i = 0; i < targets.Count; i++) {
                if (targets[i].activeSelf) { //if target is still alive AKA active
                    newTargets.Add(targets[i]);
                }
            }
            targets = newTargets; //re-assign targets list

            if (targets.Count > 0) {
                Vector3 targetPosition = targets[0].transform.position;
                // The chase destination is pinned at height 1 whatever the target's height.
                targetPosition.y = 1;
                agent.destination = targetPosition;

                // isJumping stops the bite being started again every frame; Invoke clears it after
                // 1 s.
                if (!isJumping && agent.remainingDistance < 3) {
                    isJumping = true;
                    anim.CrossFade(jumpAnim, 0.25f);
                    Invoke("SetJumpStateFalse", 1);
                }
            } else { //if all my targets are gone...
                SetChasing(false);
            }
        } else { //if patrolling... picking new goals
            // Not while a path is still pending, when remainingDistance may read low.
            if (!agent.pathPending && agent.remainingDistance < 0.5) {
                PickGoal();
            }
        }
    }
}

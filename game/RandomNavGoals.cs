using UnityEngine;
using System.Collections;

/// <summary>
/// A script to allow pigs to walk around in a random pattern
/// </summary>
public class RandomNavGoals : MonoBehaviour {

    public float minX;
    public float maxX;
    public float minZ;
    public float maxZ;

    private NavMeshAgent agent;
    private Vector3 oldPos;
    private Vector3 newPos;
    private float waitTime = 0.4f;

    void Awake() {
        agent = GetComponent<NavMeshAgent>();
    }

    void Start() {
        PickGoal();
        StartCoroutine(CheckIsMovingProperly());
    }

    void PickGoal() {
        float goalY = 0;
        // Goals are drawn on the y = 0 plane within the set bounds; Random.Range on floats
        // includes both ends.
        float goalX = Random.Range(minX, maxX);
        float goalZ = Random.Range(minZ, maxZ);
        agent.destination = new Vector3(goalX, goalY, goalZ);
    }

    void Update() {
        newPos = gameObject.transform.position;
        Debug.DrawRay(transform.position, agent.destination - transform.position);

        // Also repicks when the current path is invalid, so an unreachable goal is replaced at
        // once.
        if (agent.remainingDistance < 0.5 || agent.pathStatus == NavMeshPathStatus.PathInvalid) {
            PickGoal();
        }
    }

    /// <summary>
    /// A shameful workaround, but if a pig gets stuck on an invalid path, this makes sure the pig moves nonetheless
    /// </summary>
    IEnumerator CheckIsMovingProperly() {
        // Waits 2 s first so the pig has started walking before the stuck check begins.
        yield return new WaitForSeconds(2);
        oldPos = gameObject.transform.position;
        while (true) {
            yield return new WaitForSeconds(waitTime);
            waitTime = 0.4f;
            // Moved less than about 0.32 units since the last check counts as stuck: pick a new
            // goal and wait 1 s before checking again.
            if ((oldPos - newPos).sqrMagnitude < 0.1f) {
                waitTime = 1f;
                PickGoal();
            }
            oldPos = newPos;
        }
    }


}

/*
 * Builds a smoothed flight path from the children of "DragonPath" and steers a rigidbody dragon
 * toward a goal point each physics step. Every 0.1 seconds, FindGoal moves the goal to the path
 * point two places before the one nearest the action domino. PushDomino switches to push mode and
 * aims through a domino; FixedUpdate applies the push once the dragon is close, ends push mode and
 * sets dragonTimer. Outside push mode the dragon hovers with a sine bob at its starting height. If
 * a checkpoint is set, Start places the dragon on the path near it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LittleDragon : MonoBehaviour
{
    public float steerSpeed = 30f;
    public float maxSpeed = 100f;
    public bool doOrient = false;
    [HideInInspector]
    public bool pushMode = false;

    private Animation anim;
    private GameObject goalDomino;
    private Vector3 goalPosition;
    private Vector3 orientation;
    private Rigidbody rigidBody;
    private List<Vector3> resampledPathPositions;
    private List<Vector3> smoothedPath;
    private GameObject dragonPath;
    private float defaultHeight;

    void Awake()
    {
        this.rigidBody = this.GetComponent<Rigidbody>();
        this.orientation = this.transform.forward;
        this.resampledPathPositions = new List<Vector3>();
        this.smoothedPath = new List<Vector3>();
        this.anim = this.GetComponent<Animation>();
        this.defaultHeight = this.transform.position.y;
    }

    void Start()
    {
        this.dragonPath = GameObject.Find("DragonPath");
        for (int i = 0; i < this.dragonPath.transform.childCount; i++)
        {
            if (i < this.dragonPath.transform.childCount - 1)
            {
                Vector3 start = this.dragonPath.transform.GetChild(i).position;
                Vector3 end = this.dragonPath.transform.GetChild(i + 1).position;
                Vector3 delta = end - start;
                float magnitude = delta.magnitude;
                // Resamples each segment at about 2.5-unit steps. A 10-unit segment gives 4 points
                // at 0, 2.5, 5 and 7.5. A segment shorter than 2.5 adds none.
                int numPoints = (int)(magnitude / 2.5f);
                float stepMagnitude = magnitude / numPoints;
                for (int j = 0; j < numPoints; j++)
                {
                    Vector3 offset = delta.normalized * stepMagnitude * j;
                    Vector3 newPos = start + offset;
                    resampledPathPositions.Add(newPos);
                }
            }
            else
            {
                // The last child is added unchanged so the path ends exactly on it.
                resampledPathPositions.Add(this.dragonPath.transform.GetChild(i).position);
            }
        }
        this.smoothedPath.Add(this.resampledPathPositions[0]);
        for (int k = 0; k < this.resampledPathPositions.Count - 2; k++)
        {
            Vector3 firstMidpoint = (this.resampledPathPositions[k + 1] - this.resampledPathPositions[k]) * 0.5f + this.resampledPathPositions[k];
            Vector3 secondMidpoint = (this.resampledPathPositions[k + 2] - this.resampledPathPositions[k + 1]) * 0.5f + this.resampledPathPositions[k + 1];
            // Pulls each corner inward. For points (0,0), (2,0), (2,2), the midpoints are (1,0)
            // and (2,1), their middle is (1.5,0.5), and averaging that with the corner (2,0) gives
            // (1.75,0.25).
            Vector3 roundedCorner = ((secondMidpoint - firstMidpoint) * 0.5f + firstMidpoint + resampledPathPositions[k + 1]) * 0.5f;
            this.smoothedPath.Add(firstMidpoint);
            this.smoothedPath.Add(roundedCorner);
            if (k == resampledPathPositions.Count - 3)
            {
                this.smoothedPath.Add(secondMidpoint);
            }
        }
        this.smoothedPath.Add(resampledPathPositions[resampledPathPositions.Count - 1]);

        // The path object is hidden once its positions have been read.
        this.dragonPath.SetActive(false);

        StartCoroutine(FindGoal());

        // A zero vector is treated as no checkpoint.
        if (PersistentSingleton<GameController>.inst.currentCheckpoint != new Vector3(0,0,0))
        { 
            Vector3 newPosition = this.FindClosestPathPoint(PersistentSingleton<GameController>.inst.currentCheckpoint, -2);
            Vector3 newTarget = PersistentSingleton<GameController>.inst.currentCheckpoint;
            newPosition.y = defaultHeight;
            newTarget.y = defaultHeight;
            this.transform.position = newPosition;
            this.transform.LookAt(newTarget, Vector3.up);
        }
        // Until FindGoal or PushDomino sets a goal, the dragon steers toward where it already is.
        this.goalPosition = this.transform.position;
    }

    public void PushDomino(GameObject domino)
    {
        // Inactive dominoes are skipped by following nextInLine until an active one is reached.
        if (!domino.activeSelf)
        {
            PushDomino(domino.GetComponent<DominoData>().nextInLine);
            return;
        }
        this.pushMode = true;
        this.goalDomino = domino;
        this.goalPosition = domino.transform.position;
        // Flight height depends on defaultHeight: 4.5 or more gives 1.1, 3 or less gives 1.8, and
        // 3.75 gives 1.45.
        this.goalPosition.y = Mathf.Lerp(1.8f, 1.1f, Mathf.InverseLerp(4.5f, 3f, defaultHeight));
        Vector3 toGoal = this.goalPosition - this.transform.position;
        // Moves the goal 10 units past the domino, so the dragon keeps flying through it instead
        // of stopping there.
        toGoal += toGoal.normalized * 10f;
        this.goalPosition = this.transform.position + toGoal;
    }

	private Vector3 FindClosestPathPoint(Vector3 inputPosition, int offset = -2)
    {
        // -1 marks that no distance is stored yet; distances are measured in the XZ plane only.
        float shortestSqrDistance = -1f;
        int closestIndex = -1;
        for (int i = 0; i < this.smoothedPath.Count; i++)
        {
            Vector3 flatPoint = this.smoothedPath[i];
            Vector3 flatInput = inputPosition;
            flatPoint.y = 0f;
            flatInput.y = 0f;
            float sqrDistance = (flatPoint - flatInput).sqrMagnitude;
            if (shortestSqrDistance < 0f || sqrDistance < shortestSqrDistance)
            {
                shortestSqrDistance = sqrDistance;
                closestIndex = i;
            }
        }
        // The chosen index is shifted by offset and clamped to the path's ends.
        closestIndex += offset;
        if (closestIndex < 0)
        {
            closestIndex = 0;
        }
        if (closestIndex > this.smoothedPath.Count - 1)
        {
            closestIndex = this.smoothedPath.Count - 1;
        }
        return this.smoothedPath[closestIndex];
    }
    
    IEnumerator FindGoal()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            if (!this.pushMode && PersistentSingleton<GameController>.inst.actionDomino != null)
            {
                Vector3 actionDominoPos = PersistentSingleton<GameController>.inst.actionDomino.transform.position;
                // The goal is recomputed unless it already lies within 1 unit of the action
                // domino.
                if ((this.goalPosition - actionDominoPos).sqrMagnitude > 1f)
                {
                    this.goalPosition = this.FindClosestPathPoint(actionDominoPos, -2);
                    this.goalPosition.y = defaultHeight;
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Steers from where the current velocity would carry the dragon in one second, which damps
        // overshoot.
        Vector3 predictedPosition = this.transform.position + (this.rigidBody.velocity * 1f);
        Vector3 steer = this.goalPosition - predictedPosition;
        steer = steer.normalized * this.steerSpeed * Time.deltaTime;
        Debug.DrawRay(this.gameObject.transform.position + new Vector3(0, 5, 0), steer * 5f);
        float goalSqrDistance = (goalPosition - this.transform.position).sqrMagnitude;
        // Force scales with squared distance: within 3 units it is 2000, beyond 10 units it is
        // 50000, and linear in between.
        float forceScale = Mathf.Lerp(2000f, 50000f, Mathf.InverseLerp(9f, 100f, goalSqrDistance));
        this.rigidBody.AddForce(steer * forceScale);
        this.rigidBody.velocity = Vector3.ClampMagnitude(this.rigidBody.velocity, this.maxSpeed);
        Vector3 flatVelocity = this.rigidBody.velocity;
        flatVelocity.y = 0f;
        // Below this horizontal speed, the last heading is kept.
        if (flatVelocity.sqrMagnitude > 0.5f)
        {
            this.orientation = this.rigidBody.velocity;
            this.orientation.y = 0f;
            this.orientation.Normalize();
        }
        if (this.doOrient)
        {
            Vector3 lookTarget = this.transform.forward + this.transform.position;
            if (this.pushMode)
            {
                lookTarget = this.goalPosition;
                // Moves only 20% of the way to the target's height, so the dragon does not pitch
                // steeply.
                lookTarget.y = Mathf.Lerp(this.transform.position.y, lookTarget.y, 0.2f);
            }
            else if (PersistentSingleton<GameController>.inst.actionDomino != null && PersistentSingleton<GameController>.inst.actionDomino.activeSelf)
            {
                lookTarget = PersistentSingleton<GameController>.inst.actionDomino.transform.position;
                lookTarget.y = Mathf.Lerp(this.transform.position.y, lookTarget.y, 0.2f);
            }
            Vector3 lookDirection = (lookTarget - this.transform.position).normalized;
            Quaternion lookRotation = Quaternion.LookRotation(lookDirection);
            // Turns at speed 1 when facing directly away (dot -1) and at speed 4 when already
            // facing the target (dot 1).
            float turnSpeed = Mathf.Lerp(1f, 4f, Mathf.InverseLerp(-1f, 1f, Vector3.Dot(this.transform.forward, lookDirection)));
            this.transform.rotation = Quaternion.Slerp(this.transform.rotation, lookRotation, Time.deltaTime * turnSpeed);
        }
        if (this.pushMode)
        {
            Vector3 toDomino = this.transform.position - this.goalDomino.transform.position;
            float dominoSqrDistance = toDomino.sqrMagnitude;
            // A squared distance of 15 is about 3.9 units; the attack animation starts there.
            if (dominoSqrDistance < 15f && this.anim.IsPlaying("fly forward"))
            {
                this.anim.CrossFade("fly attack 2", 0.2f);
            }
            if (dominoSqrDistance < 1.5f)
            {
                // Pushes once along the domino's negative forward axis; pushMode is then cleared,
                // so the push is not repeated.
                this.goalDomino.GetComponent<Rigidbody>().AddForce(this.goalDomino.transform.forward.normalized * -220f);
                this.pushMode = false;
                PersistentSingleton<GameController>.inst.dragonTimer = 1f;
            }
        }
        else
        {
            if (this.anim.IsPlaying("fly attack 2"))
            {
                this.anim.CrossFade("fly forward", 0.25f);
            }
            // Bob amplitude is 1/(defaultHeight-0.5), so a height of 4.5 gives ±0.25, with a
            // period of π seconds.
            float bob = Mathf.Sin(Time.time * 2f) / (this.defaultHeight - 0.5f);
            Vector3 hoverPosition = this.transform.position;
            hoverPosition.y = this.defaultHeight + bob;
            // Sets the height every step, overriding any vertical motion from the steering force.
            this.rigidBody.MovePosition(hoverPosition);
        }
    }
}

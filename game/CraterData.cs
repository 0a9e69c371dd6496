/*
 * Runs a crater that flips between active and inactive on a timer and, while indicator toggling is
 * on, rotates its aim between up to two targets. Awake collects the targets and particle systems
 * and seeds both states from initialState. Start places one indicator per target. Update starts
 * SwitchStates once firstSwitchTime has passed, and every 2 seconds of toggling it moves to the
 * next indicator and sends the new aim to the action domino's DominoData_Crater, if it has one.
 * Particle emission follows each flip at once, while visualState follows 0.85 seconds later.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CraterData : MonoBehaviour
{
    /// <summary>
    /// Seconds after Awake before the first flip; Update measures this from levelStartTime.
    /// </summary>
    public float firstSwitchTime = 5f;
    public float durationActive = 10f;
    public float durationInactive = 5f;
    public float craterAttractionStrength = 5f;
    public float craterAttractionDistance = 6f;
    public float shootStrength = 1000f;
    /// <summary>
    /// lowerHeight and upperHeight become the y components of goalOffsetA and goalOffsetB in Awake.
    /// </summary>
    public float lowerHeight = 1.65f;
    public float upperHeight = 3.1f;
    public float forceFieldRadius = 0.75f;
    public bool initialState = false;
    /// <summary>
    /// Aim targets, in order; index 0 is the aim StopIndicatorToggling falls back to. Either may be
    /// null.
    /// </summary>
    public GameObject shootDirection;
    public GameObject shootDirectionB;
    public GameObject directionIndicatorPFB;
    public GameObject teleportPositionObject;
    /// <summary>
    /// visualState is toggled on each flip, but only 0.85 seconds after it, by SetVisualState.
    /// </summary>
    [HideInInspector]
    public bool visualState = false;
    public bool multipleUseAllowed = true;
    [HideInInspector]
    public Vector3 goalOffsetA;
    [HideInInspector]
    public Vector3 goalOffsetB;
    /// <summary>
    /// Holds the selected target's world position, not a normalized direction.
    /// </summary>
    [HideInInspector]
    public Vector3 currentShootDirection;
    [HideInInspector]
    public bool isAlive = true;

    protected List<GameObject> shootDirections;
    protected List<GameObject> directionIndicators;
    /// <summary>
    /// One index shared by directionIndicators and shootDirections, which Start keeps the same
    /// length.
    /// </summary>
    protected int directionIndicatorsIndex;
    /// <summary>
    /// -1 means toggling is off; otherwise this is the Time.time of the last indicator switch.
    /// </summary>
    protected float directionIndicatorToggleTimer = 0;
    protected float levelStartTime;
    protected bool currentState = false;
    protected List<ParticleSystem> particleSystems;
    /// <summary>
    /// Ensures SwitchStates is started only once.
    /// </summary>
    protected bool coroutineRunning = false;

    #region Template methods
    void Awake()
    {
        this.shootDirections = new List<GameObject>();
        this.directionIndicators = new List<GameObject>();
        this.shootDirections.Add(this.shootDirection);
        this.shootDirections.Add(this.shootDirectionB);
        this.levelStartTime = Time.time;
        this.currentState = this.initialState;
        this.visualState = this.initialState;

        this.goalOffsetA = new Vector3(0f, this.lowerHeight, 0f);
        this.goalOffsetB = new Vector3(0f, this.upperHeight, 0f);

        this.particleSystems = new List<ParticleSystem>();
        // Adds the crater's own ParticleSystem and then each direct child's, in child order.
        this.particleSystems.Add(this.gameObject.GetComponent<ParticleSystem>());
        for (int i = 0; i < this.transform.childCount; i++)
        {
            this.particleSystems.Add(this.transform.GetChild(i).gameObject.GetComponent<ParticleSystem>());
        }

        this.SetParticleStates();
    }

    void Start()
    {
        for (int i = 0; i < this.shootDirections.Count; i++)
        {
            if (this.shootDirections[i] == null)
            {
                // A null placeholder keeps indicator indices aligned with shootDirections.
                this.directionIndicators.Add(null);
                continue;
            }
            Vector3 toTarget = this.shootDirections[i].transform.position - this.transform.position;
            // Sets the indicator 1 unit short of the target and 0.5 units up; a target 5 units
            // away on x gives an indicator at x+4, y+0.5 from the crater.
            Vector3 position = toTarget.normalized * (toTarget.magnitude - 1f) + new Vector3(0f, 0.5f, 0f) + this.transform.position;
            GameObject indicator = Instantiate(this.directionIndicatorPFB, position, Quaternion.identity) as GameObject;
            this.directionIndicators.Add(indicator);
        }
        
        // The crater starts with toggling off, all indicators hidden and the aim on the first
        // target.
        StopIndicatorToggling();
    }

    public void StartIndicatorToggling()
    {
        directionIndicatorToggleTimer = Time.time;
        directionIndicators[directionIndicatorsIndex].SetActive(true);
    }

    public void StopIndicatorToggling()
    {
        directionIndicatorToggleTimer = -1f;
        directionIndicatorsIndex = 0;
        currentShootDirection = shootDirections[0].transform.position;
        for (int i = 0; i < directionIndicators.Count; i++)
        {
            if (directionIndicators[i] != null)
            {
                directionIndicators[i].SetActive(false);
            }
        }
    }

    void SetParticleStates()
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            particleSystems[i].enableEmission = this.currentState;
        }
    }

    void Update()
    {
        if (!coroutineRunning && Time.time - this.levelStartTime >= this.firstSwitchTime)
        {
            coroutineRunning = true;
            this.StartCoroutine(this.SwitchStates());
        }
        // The timer is positive only between StartIndicatorToggling and StopIndicatorToggling.
        if (directionIndicatorToggleTimer > 0)
        {
            // Cycling needs both targets; if either is missing, the rest of Update is skipped.
            if (shootDirection == null || shootDirectionB == null)
            {
                return;
            }
            if (Time.time - directionIndicatorToggleTimer >= 2f)
            {
                directionIndicatorToggleTimer = Time.time;

                directionIndicators[directionIndicatorsIndex].SetActive(false);
                directionIndicatorsIndex++;

                // With two indicators, index 0 steps to 1 and this loop does not run; on the next
                // switch index 2 fails the range check below and wraps to 0.
                while (directionIndicatorsIndex < directionIndicators.Count - 1 && directionIndicators[directionIndicatorsIndex] == null)
                {
                    directionIndicatorsIndex++;
                }
                if (directionIndicatorsIndex >= directionIndicators.Count || directionIndicators[directionIndicatorsIndex] == null)
                {
                    directionIndicatorsIndex = 0;
                }

                directionIndicators[directionIndicatorsIndex].SetActive(true);

                currentShootDirection = shootDirections[directionIndicatorsIndex].transform.position;
    
                if (PersistentSingleton<GameController>.inst.actionDomino.GetComponent<DominoData_Crater>() != null)
                {
                    PersistentSingleton<GameController>.inst.actionDomino.GetComponent<DominoData_Crater>().SetShootDirection(currentShootDirection);
                }
            }
        }
    }
        
    IEnumerator SwitchStates()
    {
        // Once true, this condition stays true, so the loop runs for the component's whole life.
        while (Time.time - this.levelStartTime >= this.firstSwitchTime)
        {
            this.currentState = !this.currentState;
            this.StartCoroutine(this.SetVisualState());
            this.SetParticleStates();
            // After the flip, waits durationActive if the crater is now active and
            // durationInactive if not; the defaults give 10 seconds on and 5 seconds off.
            float waitTime = this.currentState ? this.durationActive : this.durationInactive;
            yield return new WaitForSeconds(waitTime);
        }
    }

    IEnumerator SetVisualState()
    {
        yield return new WaitForSeconds(0.85f);
        this.visualState = !this.visualState;
    }
    #endregion
}

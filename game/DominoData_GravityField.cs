/*
 * A floating domino steered by clicking sparks. Once it reaches its hover height in ReadyToShoot,
 * FixedUpdate starts a coroutine that activates nearby sparks every 0.04. A click on one of its
 * availableSparks within distanceRadius redirects it there, uses up that spark and its laser, and
 * starts removeFloatingTimer. Floating ends when that timer runs out, when it is inside no
 * flotation box, when it hits a fallen domino, or when it loses a floater-to-floater collision.
 * sparksScript comes from FindObjectOfType and is used without a null check, so a Sparks object
 * must exist.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class DominoData_GravityField : DominoData_Floatable
{
    /// <summary>
    /// FixedUpdate drops floating whenever this count is zero or less.
    /// </summary>
    [HideInInspector]
	public int insideNFlotationBoxes;

    protected Sparks sparksScript;
    /// <summary>
    /// Only sparks in this list can be clicked by this domino or cleaned up when it stops floating.
    /// </summary>
    public List<GameObject> availableSparks;
    protected bool sparksActivated;
    public GameObject collisionDirection;

    public float speedMultiplier = 1;

    public float maxFloatationTime = 4f;
    /// <summary>
    /// Set so high that the timer does not fire before a spark click resets it to
    /// maxFloatationTime.
    /// </summary>
    protected float removeFloatingTimer = 9999999f;
    /// <summary>
    /// A value of -1 means the pending Gravity2 hint is cancelled.
    /// </summary>
    private float gravityHintTimer = -1;

    protected AnalyticsFunnelStep analyticsFunnelStep;

    protected override void Start()
    {
        base.Start();
        sparksScript = (Sparks)FindObjectOfType(typeof(Sparks));

        //do the analytics stuff
        if (Application.loadedLevel == 3)
        {
            analyticsFunnelStep = gameObject.GetComponent<AnalyticsFunnelStep>(); //might be null
        }
    }

    public override void RemoveFloating(bool setFallen = true)
    {
        base.RemoveFloating(setFallen);

        // For each active spark that belongs to this domino, the spark is destroyed 0.5 later and
        // the laser at the same index at once. lasers is read by the index of activeSparks.
        for (int i = 0; i < sparksScript.activeSparks.Count; i ++)
        {
            if (!availableSparks.Contains(sparksScript.activeSparks[i]))
                continue;

            StartCoroutine(DestroySpark(sparksScript.activeSparks[i]));

            Destroy(sparksScript.lasers[i]);
        }

        // Lets a later float start the spark coroutine again.
        sparksActivated = false;
    }

    /// <summary>
    /// Shows the Gravity2 hint after 5 seconds unless a spark click has set the timer to -1 in the
    /// meantime.
    /// </summary>
    private IEnumerator TimerToGravity2Hint()
    {
		gravityHintTimer = Time.time;
        yield return new WaitForSeconds(5);
		if (gravityHintTimer > 0f)
            PersistentSingleton<GameController>.inst.SetHint(HintType.Gravity2);
    }

    protected override void HandleToppling()
    {
        if (transform.up.y < 0.7f)
        {
            SetFloating(0.35f);
            dominoSubState = DominoSubState.Floating_BasePosition;
        }

        // Runs on every call, whether or not the domino toppled. Only the level-3 domino with a
        // Hint and this exact name starts the hint timer.
        if (Application.loadedLevel == 3)
        {
            if (gameObject.GetComponent<Hint>() != null)
            {
                if (gameObject.name == "First_Gravity_Domino")
                {
                    StartCoroutine(TimerToGravity2Hint());
                }
            }
        }
    }

    /// <summary>
    /// Stops once the domino is no longer floating.
    /// </summary>
    private IEnumerator ActivateSparks()
    {
        while (dominoState == DominoState.Floating)
        {
            sparksScript.ActivateByDistance(gameObject);
            yield return new WaitForSeconds(0.04f);
        }
    }

    private IEnumerator DestroySpark(GameObject spark)
    {
        yield return new WaitForSeconds(0.5f);
        Destroy(spark);
    }

    /// <summary>
    /// Hitting a fallen domino ends floating. When two unfallen floaters meet, the one nearer
    /// collisionDirection keeps its speed, is redirected toward that point with an extra force of
    /// 400, and becomes the action domino. The other drops. Example: at speed 5 the winner leaves
    /// at speed 5 toward collisionDirection, plus the push.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<DominoData>() != null)
        {
            if (collision.gameObject.GetComponent<DominoData>().dominoState == DominoState.Fallen)
            {
                RemoveFloating();
            }
            else
            {
                if (collision.gameObject.GetComponent<DominoData>().dominoType == DominoType.Floater &&
                    collision.gameObject.GetComponent<DominoData>().dominoState != DominoState.Fallen &&
                    dominoType == DominoType.Floater)
                {
                    Camera.main.GetComponent<CameraFollow>().doFollow = true;

                    Vector3 diff2 = collisionDirection.transform.position - gameObject.transform.position;
                    Vector3 diff1 = collisionDirection.transform.position - collision.gameObject.transform.position;

                    if (diff2.sqrMagnitude < diff1.sqrMagnitude)
                    {
                        rigidBody.velocity = diff2.normalized * rigidBody.velocity.magnitude;
                        rigidBody.AddForce(diff2.normalized * 400);
                        PersistentSingleton<GameController>.inst.SetActionDomino(gameObject);
                    }
                    else
                    RemoveFloating();
                }
            }
        }
    }

    protected override void Update()
    {
        base.Update();

        // Counts down every frame. It only matters while floating.
        removeFloatingTimer -= Time.deltaTime;
        if (removeFloatingTimer < 0)
        {
            if (dominoState == DominoState.Floating)
            {
                RemoveFloating();
            }
        }

        // Clicks are taken only in ReadyToShoot or Free.
        if (dominoSubState == DominoSubState.Floating_ReadyToShoot || dominoSubState == DominoSubState.Floating_Free)
        {
            if (Time.timeScale > 0 && Input.GetMouseButtonDown(0))
            {
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                //search for a target to shoot (sparks)
                for (int i = 0; i < sparksScript.activeSparks.Count; i ++)
                {
                    if (sparksScript.activeSparks[i] != null && sparksScript.activeSparks[i].GetComponent<Collider>().Raycast(ray, out rayHit, 1000f))
                    {
                        GameObject clickedSpark = rayHit.collider.gameObject;

                        // The search stops at the first spark that is hit, even when that spark is
                        // not this domino's.
                        if (!availableSparks.Contains(clickedSpark))
                            break;

                        //set it to be moving towards the clicked gravity untill it hits the ground
                        Vector3 sparksPosition = clickedSpark.transform.position;
                        // Aims at 0.75 above the start height, whatever floatationHeight is set
                        // to.
                        sparksPosition.y = initialPosition.y + 0.75f;
                        Vector3 diff = sparksPosition - transform.position;

                        //make sure that we aren't accidentally clicking a far away spark to do projection
                        if (diff.sqrMagnitude > sparksScript.distanceRadius * sparksScript.distanceRadius)
                            break;

                        if (analyticsFunnelStep != null)
                        {
                            if (clickedSpark.name == "sparks_1")
                            {
                                analyticsFunnelStep.FireFunnelStep("firstSparksClicked");
                            }
                            else if (clickedSpark.name == "sparks_2")
                            {
                                analyticsFunnelStep.FireFunnelStep("secondSparksClicked");
                            }
                        }

                        if (PersistentSingleton<MenuController>.inst != null)	//if moblin version
                            PersistentSingleton<MenuController>.inst.PlaySound(PersistentSingleton<GameController>.inst.clickSound);

                        //set the drag of the domino
                        rigidBody.drag = 0.15f;
						
                        dominoSubState = DominoSubState.Floating_Free;
                        // Keeps the current speed but turns it toward the spark, then adds an
                        // impulse of 5 × speedMultiplier.
                        rigidBody.velocity = diff.normalized * rigidBody.velocity.magnitude;

                        rigidBody.AddForce(diff.normalized * 5f * speedMultiplier, ForceMode.Impulse);


						//also halt the inactive hint!
						gravityHintTimer = -1;
						
                        //set removeFloatingTimer
                        removeFloatingTimer = maxFloatationTime;

                        PersistentSingleton<GameController>.inst.SetActionDomino(gameObject);

                        //set the effects
                        GameObject sparksEffect = (GameObject)Instantiate(sparksScript.sparksEffect, clickedSpark.transform.position, Quaternion.identity);
                        sparksEffect.transform.localScale = new Vector3(3, 3, 3);
                        StartCoroutine(DestroySpark(sparksEffect));

                        // The laser at index i pairs with the clicked spark at the same index.
                        Destroy(sparksScript.lasers[i]);

                        clickedSpark.SetActive(false);

                        break;
                    }
                }
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (dominoState == DominoState.Floating && insideNFlotationBoxes <= 0)
        {
            RemoveFloating();
        }

        // Starts the spark coroutine once per float, on the first tick in ReadyToShoot.
        if (!sparksActivated)
        {
            if (dominoSubState == DominoSubState.Floating_ReadyToShoot)
            {
                StartCoroutine(ActivateSparks());
                sparksActivated = true;
            }
        }

    }
}

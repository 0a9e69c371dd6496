/*
 * A floating domino that is drawn toward the nearest live crater once it tips over. HandleToppling
 * switches it to floating and calls SetActiveCrater, which fills activeCrater, activeCraterScript,
 * goalOffset and shootDirection. While floating, each FixedUpdate either drops the domino when the
 * crater's visualState is off or pulls it in with AddCraterForce. A click on the domino either
 * shoots it straight from the crater or runs ScaleTeleportShoot, which shrinks it, moves it to the
 * crater's teleport point, regrows it and launches it. FixedUpdate reads activeCraterScript
 * whenever the state is Floating, so SetActiveCrater must have run first.
 */
using UnityEngine;
using System.Collections;

public class DominoData_Crater : DominoData_Floatable
{
    /// <summary>
    /// Set by SetShootDirection and by the click path. Its y is forced to 0.5 before normalizing,
    /// so every shot tilts upward.
    /// </summary>
    protected Vector3 shootDirection;
    protected GameObject activeCrater;
    protected CraterData activeCraterScript;
    /// <summary>
    /// Switches between the crater's goalOffsetA and goalOffsetB each time the domino comes within
    /// 0.5 of the current goal, so the domino shuttles between the two points.
    /// </summary>
    protected Vector3 goalOffset;
    /// <summary>
    /// Turns true the first tick the domino is within forceFieldRadius of the crater in x/z. After
    /// that AddCraterForce pushes it back whenever it drifts out. RemoveFloating clears it.
    /// </summary>
    protected bool dominoInsideForceField;
    /// <summary>
    /// True while ScaleTeleportShoot runs. Update ignores clicks during that time so a second
    /// teleport cannot start.
    /// </summary>
    protected bool teleportRunning;

    /// <summary>
    /// Only looked up in level 2. Otherwise it stays null and the funnel step is skipped.
    /// </summary>
    protected AnalyticsFunnelStep analyticsFunnelStep;


    protected override void Start()
    {
        base.Start();
        GenerateParticleEffect(new Color(1, 1, 0, 1), true);

        //do the analytics stuff
        if (Application.loadedLevel == 2)
        {
            analyticsFunnelStep = gameObject.GetComponent<AnalyticsFunnelStep>(); //might be null
        }
    }

    /// <summary>
    /// Stops the crater indicator as well, when a crater was set; the base returns early when not
    /// floating, but the lines below still run.
    /// </summary>
    public override void RemoveFloating(bool setFallen = true)
    {
        base.RemoveFloating(setFallen);

        if (activeCraterScript != null)
            activeCraterScript.StopIndicatorToggling();

        // Clears the force-field latch so the next float starts without the pull-back of
        // AddCraterForce.
        dominoInsideForceField = false;

        DeactivateParticleEffect();
    }

    /// <summary>
    /// Used after a shot from certain craters. WaitForSeconds yields first, so the
    /// RemoveFloating(false) that Update calls right after StartCoroutine runs before this floats
    /// again. SetActiveCrater then picks afresh, skipping a crater that Update has just marked not
    /// alive.
    /// </summary>
    private IEnumerator ContinueFloating(float gravityDuration)
    {
        yield return new WaitForSeconds(gravityDuration);
		
        SetFloating(0.5f);
        ActivateParticleEffect(true);
        SetActiveCrater();
    }

    /// <summary>
    /// The domino counts as toppled once up.y drops below 0.7, a tilt of about 45.6 degrees. It
    /// goes straight to Floating_Free, so the base AddFloatation, which only runs in BasePosition
    /// or ReadyToShoot, never lifts it. AddCraterForce moves it instead.
    /// </summary>
    protected override void HandleToppling()
    {
        if (transform.up.y < 0.7f)
        {
            SetFloating(0.5f);
            dominoSubState = DominoSubState.Floating_Free;
            ActivateParticleEffect(true);
            SetActiveCrater();
        }
    }

    /// <summary>
    /// Picks the nearest crater whose isAlive is set; shortestDist starts at -1 so the first live
    /// crater is always taken. With no live crater left, the domino drops back to normal physics.
    /// </summary>
    protected void SetActiveCrater()
    {
        float shortestDist = -1;
        for (int i = 0; i < PersistentSingleton<GameController>.inst.allCraterData.Length; i++)
        {
            if (!PersistentSingleton<GameController>.inst.allCraterData[i].isAlive)
                continue;

            // Distance is measured in full 3D, including height.
            float curDist = (transform.position - PersistentSingleton<GameController>.inst.allCraterData[i].gameObject.transform.position).magnitude;
            if (shortestDist < 0 || curDist < shortestDist)
            {
                shortestDist = curDist;
                activeCraterScript = PersistentSingleton<GameController>.inst.allCraterData[i];
                activeCrater = activeCraterScript.gameObject;
                goalOffset = activeCraterScript.goalOffsetA;
            }
        }

        if (shortestDist < 0)
        {
            RemoveFloating();
            return;
        }

        // SetShootDirection uses activeCrater, so it must follow the loop that sets it.
        activeCraterScript.StartIndicatorToggling();
        SetShootDirection(activeCraterScript.currentShootDirection);
    }

    /// <summary>
    /// Despite the parameter name, the result points from the crater to the given point, with y
    /// fixed at 0.5. Example: a point 4 units along x from the crater gives (4, 0.5, 0), which
    /// normalizes to about (0.992, 0.124, 0).
    /// </summary>
    public void SetShootDirection(Vector3 goalPosition)
    {
        shootDirection = goalPosition - activeCrater.transform.position;
        shootDirection.y = 0.5f;
        shootDirection.Normalize();
    }

    protected void AddCraterForce()
    {
        if (activeCrater == null)
        {
            return;
        }

        Vector2 craterPosition2D = new Vector2(activeCrater.transform.position.x, activeCrater.transform.position.z);
        Vector2 dominoPosition2D = new Vector2(transform.position.x, transform.position.z);
        Vector2 xzDiff = craterPosition2D - dominoPosition2D;

        float craterDistance = xzDiff.magnitude;
        // InverseLerp from craterAttractionDistance down to 1, clamped to 0..1, scales the pull.
        // With attractionDistance 10: at distance 10 or more the force is 0, at 5.5 it is half of
        // craterAttractionStrength, at 1 or less it is full strength.
        float toBeaddedForce = Mathf.Lerp(0, activeCraterScript.craterAttractionStrength, Mathf.InverseLerp(activeCraterScript.craterAttractionDistance, 1, craterDistance));

        // Writes the inherited goalPosition field. The goal is the crater position plus the
        // current A/B offset.
        goalPosition = activeCrater.transform.position + goalOffset;
        Vector3 diff = goalPosition - transform.position;

        if (diff.magnitude < 0.5f) //so last check
        {
            goalOffset = goalOffset == activeCraterScript.goalOffsetA ? activeCraterScript.goalOffsetB : activeCraterScript.goalOffsetA;
        }

        // The pull acts along the full 3D direction to the goal, so it also lifts or lowers the
        // domino.
        rigidBody.AddForce(diff.normalized * toBeaddedForce);

        // When the domino has almost stopped and sits less than 0.5 above its start height, it
        // gets a large shove toward the goal. Its current velocity is then cut to 0.001, so the
        // shove, which AddForce applies during the next physics step, sets the new motion on its
        // own.
        Vector3 vel = rigidBody.velocity;
        if (vel.magnitude < 0.2f)
        {
            if (transform.position.y < initialPosition.y + 0.5f)
            {
                //do the upwards train motion here
                rigidBody.AddForce(diff.normalized * 2000);
                vel = Vector3.ClampMagnitude(rigidBody.velocity, 0.001f);
                rigidBody.velocity = vel;
            }
        }

        // Above 3 units over the start height, upward speed over 2 is damped by a factor of 1 -
        // 3.5·deltaTime. With deltaTime 0.02 that is 0.93, so a vy of 4 becomes 3.72.
        if (transform.position.y > initialPosition.y + 3f)
        {
            if (rigidBody.velocity.y > 2)
            {
                float vy = rigidBody.velocity.y - rigidBody.velocity.y * Time.deltaTime * 3.5f;
                Vector3 newVel = new Vector3(rigidBody.velocity.x, vy, rigidBody.velocity.z);
                rigidBody.velocity = newVel;
            }
        }

        // Caps the total speed at 12.
        Vector3 velocity = Vector3.ClampMagnitude(rigidBody.velocity, 12f);
        rigidBody.velocity = velocity;

        // Zero force means the domino is beyond the attraction distance, so it drops. The lines
        // below still run for this tick.
        if (toBeaddedForce <= 0.0001f)
            RemoveFloating();

        if (craterDistance <= activeCraterScript.forceFieldRadius)
        {
            dominoInsideForceField = true;
        }

        if (dominoInsideForceField && craterDistance > activeCraterScript.forceFieldRadius)
        {
            // Looks one second ahead (position plus velocity) and measures the horizontal distance
            // to the crater. forceTest is 3 times the overshoot past the radius, so a predicted
            // distance of radius + 2 gives 6. When the predicted point is inside the radius,
            // forceTest is negative and both components reverse.
            Vector3 consideredPosition = transform.position + rigidBody.velocity;
            Vector3 diffTest = activeCrater.transform.position - consideredPosition;
            diffTest.y = 0;
            float forceTest = (diffTest.magnitude - activeCraterScript.forceFieldRadius) * 3f;

            // The cross product with up gives a horizontal direction at right angles to the line
            // to the crater. Adding it makes the domino swing around the crater rather than head
            // straight in.
            Vector3 torqueAxis = Vector3.Cross(diffTest.normalized, Vector3.up);
            torqueAxis = torqueAxis.normalized * forceTest;

            diffTest = diffTest.normalized * forceTest;

            rigidBody.AddForce(diffTest + torqueAxis);

        }
    }

    /// <summary>
    /// The callbacks from TimeUtil.ChangeFloatOverTime write sizePercentage, and each loop copies
    /// it to the scale every frame. A loop ends only when the value equals the end value exactly
    /// (0.01, then 3.75).
    /// </summary>
    protected IEnumerator ScaleTeleportShoot()
    {
        int launchSequence = 0;

        float sizePercentage = 0f;

        teleportRunning = true;
        DeactivateParticleEffect();

        //do the first shrink
        StartCoroutine(TimeUtil.ChangeFloatOverTime(3.75f, 0.01f, 0.12f,
            delegate (float x)
            {
                sizePercentage = x;
            }));

        while (launchSequence < 1)
        {
            transform.localScale = new Vector3(sizePercentage, sizePercentage, sizePercentage);
            if (sizePercentage == 0.01f)
            {
                launchSequence++;
            }
            yield return 0;
        }

        //transport the object to the new location
        float currY = transform.position.y;

        Vector3 newPosition = activeCraterScript.teleportPositionObject.transform.position;
        // Keeps the current height, so only x and z come from the teleport point.
        newPosition.y = currY;
        transform.position = newPosition;

        //do the second inflation

        StartCoroutine(TimeUtil.ChangeFloatOverTime(0.01f, 3.75f, 0.12f,
            delegate (float x)
            {
                sizePercentage = x;
            }));

        while (launchSequence < 2)
        {
            transform.localScale = new Vector3(sizePercentage, sizePercentage, sizePercentage);
            if (sizePercentage == 3.75f)
            {
                launchSequence++;
            }
            yield return 0;
        }

        //launch the object
        Vector3 shootDirection = activeCraterScript.currentShootDirection - activeCraterScript.teleportPositionObject.transform.position;
        shootDirection.Normalize();

        rigidBody.AddForce(shootDirection * activeCraterScript.shootStrength);

        //make the domino 'fall' to the ground
        Vector3 torqueAxis = Vector3.Cross(Vector3.up, shootDirection.normalized);
        // The torque axis lies horizontal and at right angles to the shot, so the domino tips over
        // along its flight. The torque is 10 times the shot strength.
        rigidBody.AddTorque(torqueAxis * activeCraterScript.shootStrength * 10);

        // Gravity returns only after the launch force is queued. teleportRunning is cleared last
        // so clicks stay blocked until then.
        RemoveFloating();
        teleportRunning = false;
    }

    protected override void Update()
    {
        base.Update();

        if (dominoState == DominoState.Floating)
        {
            if (Time.timeScale > 0)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    // Only a click that hits this domino's enlarged click collider counts, and none
                    // while a teleport runs.
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (!teleportRunning && bigCollider != null && bigCollider.GetComponent<Collider>().Raycast(ray, out rayHit, 1000f))
                    {
                        if (analyticsFunnelStep != null)
                        {
                            analyticsFunnelStep.FireFunnelStep("firstCraterClicked");
                        }

                        // Without a teleport object the hit body is shot at once. Otherwise the
                        // teleport coroutine runs, and activeCrater is not cleared.
                        if (activeCraterScript.teleportPositionObject == null)
                        {
                            // Aims from the clicked collider's transform to the crater's
                            // currentShootDirection point, with the same fixed 0.5 rise.
                            shootDirection = activeCraterScript.currentShootDirection - rayHit.transform.position;
                            shootDirection.y = 0.5f;
                            shootDirection.Normalize();

                            if (PersistentSingleton<MenuController>.inst != null)	//if moblin version
                                PersistentSingleton<MenuController>.inst.PlaySound(PersistentSingleton<GameController>.inst.clickSound);

                            rayHit.rigidbody.AddForce(shootDirection * activeCraterScript.shootStrength);
							
							//make the domino 'fall' to the ground
							Vector3 torqueAxis = Vector3.Cross(Vector3.up, shootDirection.normalized);
							rayHit.rigidbody.AddTorque(torqueAxis * activeCraterScript.shootStrength * 10);

                            // Shots from these three named craters float the domino again 0.12
                            // later. RemoveFloating(false) keeps it from being marked fallen in
                            // between.
                            if ((activeCrater.name == "Crater_04" || activeCrater.name == "Crater_05" || activeCrater.name == "Crater_06"))
                            {
                                StartCoroutine(ContinueFloating(0.12f));
                                RemoveFloating(false);
                            }
                            else
                            {
                                RemoveFloating();
                            }

                            // Single-use craters are marked dead and hidden, so SetActiveCrater
                            // skips them from now on.
                            if (!activeCraterScript.multipleUseAllowed)
                            {
                                activeCraterScript.isAlive = false;
                                activeCrater.SetActive(false);
                            }

                            // With activeCrater null, AddCraterForce returns at once.
                            // activeCraterScript keeps its value for FixedUpdate's visualState
                            // check.
                            activeCrater = null;
                        }
                        else
                        {
                            StartCoroutine(ScaleTeleportShoot());
                        }
                    }
                }
            }
        }
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        //fixed update tick basis
        if (dominoState == DominoState.Floating)
        {
            // When the crater's visual is off, the domino drops. Its Hint component is removed and
            // the Crater2 hint is shown.
            if (!activeCraterScript.visualState)
            {
                Destroy(gameObject.GetComponent<Hint>());
                PersistentSingleton<GameController>.inst.SetHint(HintType.Crater2);
                RemoveFloating();
            }
            else
            {
                AddCraterForce();
            }
        }
    }	
}

/*
 * Base for dominoes that hover after toppling instead of falling. HandleToppling turns off gravity
 * and enters Floating with sub-state BasePosition. Each FixedUpdate then lifts the domino to
 * floatationHeight above its start position and, for non-crater types, draws it back over its
 * start point in x/z. RemoveFloating restores gravity and drag and marks it fallen. Subclasses
 * override HandleToppling and RemoveFloating and call these base versions.
 */
using UnityEngine;
using System.Collections;

public class DominoData_Floatable : DominoData
{
    protected Vector3 goalPosition;
    public float floatationHeight = 0.75f;

    protected bool isGravityFieldDomino;

    protected override void Awake()
    {
        base.Awake();

        dominoValue = 25;

        //check if the domino is actually a gravity field domino
        if (gameObject.GetComponent<DominoData_GravityField>() != null)
        {
            // Cached once, so AddFloatation can choose the sub-state the domino moves to when it
            // reaches its hover height.
            isGravityFieldDomino = true;
        }
        else
        {
            isGravityFieldDomino = false;
        }	
    }

    /// <summary>
    /// The target is initialPosition raised by goalHeight. Steering toward it from the point one
    /// second ahead (position plus velocity) damps overshoot. Vertical speed is zeroed once the
    /// domino sits within ±0.1 of the target height and is not rising at 0.15 or more.
    /// Gravity-field dominoes then become ReadyToShoot, and the rest become Free, which ends these
    /// calls from FixedUpdate. Example: start y 0 and height 0.75 give a band of 0.65 to 0.85.
    /// </summary>
    protected virtual void AddFloatation(float goalHeight)
    {
        goalPosition = initialPosition;
        goalPosition.y = initialPosition.y + goalHeight;

        Vector3 diff = goalPosition - (transform.position + rigidBody.velocity);
        rigidBody.AddForce(diff.normalized * 5f);

        if (dominoSubState == DominoSubState.Floating_BasePosition || dominoSubState == DominoSubState.Floating_ReadyToShoot)
        {
            Vector3 vel = rigidBody.velocity;
            rigidBody.velocity = vel;
			
            if (vel.y < 0.15f)
            {
                if (transform.position.y > initialPosition.y + goalHeight - 0.1f)
                {
                    if (transform.position.y < initialPosition.y + goalHeight + 0.1f)
                    {
                        vel.y = 0;
                        rigidBody.velocity = vel;
						
                        if (isGravityFieldDomino)
                        {
                            dominoSubState = DominoSubState.Floating_ReadyToShoot;
                        }
                        else
                        {
                            dominoSubState = DominoSubState.Floating_Free;
                        }
                    }
                }
            }

            //add force if the dir is weird
            if (vel.magnitude < 0.1f)
            {
                if (transform.position.y < initialPosition.y + 0.5f)
                {
                    // Scaling the horizontal error by 0.3 makes the 2000 kick mostly upward.
                    // Velocity is then cut to 0.001 so the kick alone sets the motion.
                    diff.x *= 0.3f;
                    diff.z *= 0.3f;
                    rigidBody.AddForce(diff.normalized * 2000);
                    vel = Vector3.ClampMagnitude(rigidBody.velocity, 0.001f);
                    rigidBody.velocity = vel;
                }
            }

            //handle the upwards pushing float
            if (transform.position.y > initialPosition.y + goalHeight - 0.1f)
            {
                // Caps upward speed at 2 once the domino is near its hover height.
                if (rigidBody.velocity.y > 2)
                {
                    Vector3 newVel = new Vector3(rigidBody.velocity.x, 2, rigidBody.velocity.z);
                    rigidBody.velocity = newVel;
                }
            }
        }
    }
	
	/// <summary>
	/// Also tints the material green and adds a collider scaled by 2.
	/// </summary>
	protected void SetFloating(float drag, float angularDrag = 0f)
    {
        dominoState = DominoState.Floating;
        rigidBody.useGravity = false;
        rigidBody.drag = drag;
        rigidBody.angularDrag = angularDrag;
        GetComponent<Renderer>().material.color = Color.green;
        AddCollider(2.0f);
    }

    /// <summary>
    /// Does nothing unless floating, so repeated calls are harmless. Drag returns to the inherited
    /// drag field, angular drag to 0.05.
    /// </summary>
    public virtual void RemoveFloating(bool setFallen = true)
    {
        if (dominoState != DominoState.Floating)
            return;

        rigidBody.useGravity = true;
        rigidBody.drag = drag;
        rigidBody.angularDrag = 0.05f;
        RemoveCollider();

        if (setFallen)
            SetFallen();
    }

    protected override void HandleToppling()
    {
        if (transform.up.y < 0.7f)
        {
            SetFloating(0.35f);
            dominoSubState = DominoSubState.Floating_BasePosition;
            StartCoroutine(SetCollisionDynamic());
        }
    }

    /// <summary>
    /// After 0.2 s, switches this body to continuous dynamic collision and the next domino in line
    /// to continuous, so fast contact between them is still caught. nextInLine must be set.
    /// </summary>
    protected IEnumerator SetCollisionDynamic()
    {
        yield return new WaitForSeconds(0.2f);
        rigidBody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
        nextInLine.GetComponent<Rigidbody>().collisionDetectionMode = CollisionDetectionMode.Continuous;
    }

    protected override void FixedUpdate()
    {
        base.FixedUpdate();

        if (dominoState == DominoState.Floating )
        {
            // Refreshed to 2 on every physics tick while floating.
            LevelCounter.gameOverTime = 2f;

            if (dominoSubState == DominoSubState.Floating_BasePosition || dominoSubState == DominoSubState.Floating_ReadyToShoot)
            {
                AddFloatation(floatationHeight);
            }

            // Crater dominoes are skipped here. Others, until Free, are pushed with a fixed force
            // of 10 toward their start x/z. The aim uses a half-second lookahead of horizontal
            // velocity.
            if (dominoType != DominoType.Crater)
            {
                if (dominoSubState != DominoSubState.Floating_Free)
                {
                    //add free floatation
                    Vector3 currVelocity = rigidBody.velocity;

                    Vector3 position = initialPosition;
                    currVelocity.y = 0;
                    position.y = 0;

                    currVelocity = currVelocity * 0.5f;

                    Vector3 diff2 = position - (transform.position + currVelocity);

                    diff2.y = 0;
                    rigidBody.AddForce(diff2.normalized * 10f);
                }
            }
        }
    }
}

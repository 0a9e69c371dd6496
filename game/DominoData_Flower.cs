/*
 * A floating domino aimed at the nearest flower. HandleToppling floats it, picks the flower and
 * fixes the shoot direction once. A click then shoots the domino along that direction, and gravity
 * returns 0.01 later. If the flower is attacking at the moment of the click, the domino is also
 * destroyed and the game ends. SwitchParticleEffectColor toggles the effect between yellow and red
 * and sets safelyClickable to match 0.4 later.
 */
using UnityEngine;
using System.Collections;

public class DominoData_Flower : DominoData_Floatable
{
    protected GameObject activeFlower; //means the one that's looking at the player
    protected FlowerSequencer activeFlowerScript;
    protected Vector3 shootDirection;

    protected bool safelyClickable;


    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        base.Start();
        GenerateParticleEffect(new Color(1, 1, 0, 1), true);
    }

    public override void RemoveFloating(bool setFallen = true)
    {
        base.RemoveFloating(setFallen);
        activeFlower = null;

        DeactivateParticleEffect();
    }

    protected IEnumerator DelayedRemoveFloating(float delay)
    {
        yield return new WaitForSeconds(delay);
        RemoveFloating();
    }

    protected override void HandleToppling()
    {
        if (transform.up.y < 0.7f)
        {
            SetFloating(0.5f);
            dominoSubState = DominoSubState.Floating_BasePosition;
            SetActiveFlower();
            ActivateParticleEffect(true);
            StartCoroutine(SetCollisionDynamic());
        }
    }

    /// <summary>
    /// Takes the nearest flower by 3D distance whatever its state. The direction is computed only
    /// here, from the domino to the flower's shootDirection object, with y fixed at 0.5.
    /// </summary>
    protected void SetActiveFlower()
    {
        float shortestDist = -1;
        for (int i = 0; i < PersistentSingleton<GameController>.inst.allFlowers.Length; i++)
        {
            float curDist = (transform.position - PersistentSingleton<GameController>.inst.allFlowers[i].gameObject.transform.position).magnitude;
            if (shortestDist < 0 || curDist < shortestDist)
            {
                shortestDist = curDist;
                activeFlowerScript = PersistentSingleton<GameController>.inst.allFlowers[i];
                activeFlower = activeFlowerScript.gameObject;
            }
        }

        shootDirection = (activeFlowerScript.shootDirection.transform.position - gameObject.transform.position).normalized;
        shootDirection.y = 0.5f;
        shootDirection.Normalize();
    }

    /// <summary>
    /// Sets safelyClickable to the given value once the delay has passed.
    /// </summary>
    private IEnumerator DelaySafelyClickable(bool clickable, float delay)
    {
        yield return new WaitForSeconds(delay);

        if (clickable)
        {
            safelyClickable = true;
        }
        else
        {
            safelyClickable = false;
        }
    }

    /// <summary>
    /// The green channel tells yellow (1,1,0) from red (1,0,0). Going red clears safelyClickable
    /// after 0.4, and going yellow sets it after 0.4.
    /// </summary>
    protected void SwitchParticleEffectColor()
    {
        //if it's yellow , 
        if (particleChild.GetComponent<ParticleSystem>().startColor.g > 0.5f)
        {
            particleChild.GetComponent<ParticleSystem>().startColor = new Color(1, 0, 0, 1);
            StartCoroutine(DelaySafelyClickable(false, 0.4f));
        }
        else
        {
            particleChild.GetComponent<ParticleSystem>().startColor = new Color(1, 1, 0, 1);
            StartCoroutine(DelaySafelyClickable(true, 0.4f));
        }
    }
	
	/// <summary>
	/// Waits 0.08 so the shot below is applied before the domino is destroyed and the game-over
	/// call runs.
	/// </summary>
	private IEnumerator AttackAndKill()
	{
		yield return new WaitForSeconds(0.08f);
		RemoveFloating();
		DestroyDomino();
		PersistentSingleton<GameController>.inst.GameOver(true, false, true);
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
                    ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    if (bigCollider != null && bigCollider.GetComponent<Collider>().Raycast(ray, out rayHit, 1000f))
                    {
                        if (PersistentSingleton<MenuController>.inst != null)	//if moblin version
                            PersistentSingleton<MenuController>.inst.PlaySound(PersistentSingleton<GameController>.inst.clickSound);

                        // The shot uses force 1800 and torque 18000, about a horizontal axis at
                        // right angles to the shot.
                        float shootForce = 1800;
                        float gravityDelay = 0.01f;

						// The attack check does not stop the shot. The coroutine runs alongside
						// it.
						if (activeFlowerScript.isAttacking)
						{
							StartCoroutine(AttackAndKill());
						}
						
                        rayHit.rigidbody.AddForce(shootDirection * shootForce);

                        //make the domino 'fall' to the ground
                        Vector3 torqueAxis = Vector3.Cross(Vector3.up, shootDirection.normalized);
                        rayHit.rigidbody.AddTorque(torqueAxis * shootForce * 10);

                        // Gravity returns only 0.01 later, so the shot acts first.
                        StartCoroutine(DelayedRemoveFloating(gravityDelay));
                    }
                }
            }
        }
    }
}

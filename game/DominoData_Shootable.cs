/*
 * A floating domino shot toward shootDirectionObject. HandleToppling floats it and lights its
 * effect. A click on its collider starts ShootAfterDelay, which after 0.1 pushes the clicked body
 * with shootForce and topples it, then returns gravity 0.01 later.
 */
using UnityEngine;
using System.Collections;

public class DominoData_Shootable : DominoData_Floatable
{
    public float shootForce;
    public GameObject shootDirectionObject;
    protected Vector3 shootDirection;

    protected override void Start()
    {
        base.Start();
        GenerateParticleEffect(new Color(1, 1, 0, 1), true);
    }

    public override void RemoveFloating(bool setFallen = true)
    {
        base.RemoveFloating(setFallen);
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
            ActivateParticleEffect(true);
            StartCoroutine(SetCollisionDynamic());
        }
    }

    /// <summary>
    /// Pushes the body stored in rayHit, so it relies on rayHit still holding the click's hit when
    /// the delay ends.
    /// </summary>
    private IEnumerator ShootAfterDelay()
    {
        yield return new WaitForSeconds(0.1f);

        float gravityDelay = 0.01f;

        shootDirection = shootDirectionObject.transform.position - transform.position;
        // A fixed y of 0.5 before normalizing gives the shot its upward tilt.
        shootDirection.y = 0.5f;
        shootDirection.Normalize();

        rayHit.rigidbody.AddForce(shootDirection * shootForce);

        //make the domino 'fall' to the ground
        Vector3 torqueAxis = Vector3.Cross(Vector3.up, shootDirection.normalized);
        // The torque is about a horizontal axis at right angles to the shot, at 10 times
        // shootForce, so the domino tips over as it flies.
        rayHit.rigidbody.AddTorque(torqueAxis * shootForce * 10);

        StartCoroutine(DelayedRemoveFloating(gravityDelay));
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

                        // Each click while floating starts another delayed shot.
                        StartCoroutine(ShootAfterDelay());
                    }
                }
            }
        }
    }
}

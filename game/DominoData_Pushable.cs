/*
 * A domino the player pushes by clicking, which also marks a checkpoint at its initialPosition.
 * Start adds a click collider and a red effect. A Start-condition domino registers its checkpoint
 * on load, and any domino registers it when it topples. A click while the effect is on and the
 * domino upright pushes it. For dominoes that are not remainPushable, the push fires OnDominoPush,
 * and every subscribed domino of that kind turns off its effect and unsubscribes, so this happens
 * once.
 */
using UnityEngine;

public class DominoData_Pushable : DominoData
{
    public enum PushableCondition
    {
        Start,
        Checkpoint
    }

    public bool remainPushable;

    public PushableCondition pushableCondition;

    protected AnalyticsFunnelStep analyticsFunnelStep;

    protected override void Start()
    {
        base.Start();
        AddCollider(2f);
        GenerateParticleEffect(new Color(1, 0, 0, 1), false);

        // A Start-condition domino not yet recorded registers now and glows. One already recorded,
        // for example after a restart, glows without registering again. A Checkpoint-condition
        // domino not yet reached stays dark.
        if (pushableCondition == PushableCondition.Start && !CheckpointReached())
        {
            AddCheckpoint();
            ActivateParticleEffect(true);
        }
        else if (CheckpointReached())
        {
            ActivateParticleEffect(true);
        }

        //do the analytics stuff
        if (Application.loadedLevel == 3)
        {
            analyticsFunnelStep = gameObject.GetComponent<AnalyticsFunnelStep>(); //might be null
        }
    }

    private void AddCheckpoint()
    {
        PersistentSingleton<GameController>.inst.checkpointsReached.Add(initialPosition);

        // remainPushable dominoes are only recorded. They never become the current checkpoint or
        // fire the event.
        if (!remainPushable)
        {
            PersistentSingleton<GameController>.inst.currentCheckpoint = initialPosition;
            LevelCounter.FireNewCheckpoint();
        }

    }

    /// <summary>
    /// Positions match within 0.01 units (squared distance under 0.0001).
    /// </summary>
    private bool CheckpointReached()
    {
        for (int i = 0; i < PersistentSingleton<GameController>.inst.checkpointsReached.Count; i ++)
        {
            Vector3 dist = initialPosition - PersistentSingleton<GameController>.inst.checkpointsReached[i];
			if (dist.sqrMagnitude < 0.0001f)
                return true;
        }

        return false;
    }

    void OnEnable()
    {
        LevelCounter.OnDominoPush += OnDominoPush;
    }

    void OnDisable()
    {
        LevelCounter.OnDominoPush -= OnDominoPush;
    }

    void OnDominoPush()
    {
        if (!remainPushable)
        {
            DeactivateParticleEffect();
            // Unsubscribes so later pushes are ignored. The unsubscribe in OnDisable then removes
            // nothing.
            LevelCounter.OnDominoPush -= OnDominoPush;
        }
    }

    protected override void HandleToppling()
    {
        base.HandleToppling();

        DeactivateParticleEffect();

        // Toppling records the checkpoint if it was not recorded yet.
        if (!CheckpointReached())
        {
            AddCheckpoint();
        }


        //This is where the analytics should be fired

        if (analyticsFunnelStep != null)
        {
            analyticsFunnelStep.FireFunnelStep("firstCollisionPassed");
        }

    }

    protected override void Update()
    {
        base.Update();

        // Only a domino with its effect on and still upright (up.y above 0.7) reacts to a click.
        if (particleChild.activeSelf)
        {
            if (gameObject.transform.up.y > 0.7)
            {
                if (Input.GetMouseButtonDown(0))
                {
                    if (Time.timeScale > 0)
                    {
                        ray = Camera.main.ScreenPointToRay (Input.mousePosition);
                        if (bigCollider.GetComponent<Collider>().Raycast (ray, out rayHit, 1000f)) {
                            if (PersistentSingleton<MenuController>.inst != null)	//if moblin version
                                PersistentSingleton<MenuController>.inst.PlaySound(PersistentSingleton<GameController>.inst.clickSound);

                            // The push of 220 goes against the domino's forward axis.
                            rayHit.rigidbody.AddForce (transform.forward.normalized * -220);

                            // A remainPushable domino turns off only its own effect. Others
                            // broadcast the push.
                            if (remainPushable)
                            {
                                DeactivateParticleEffect();
                            }
                            else
                            {
                                LevelCounter.FireDominoPush();
                            }
                            LevelCounter.gameOverTime = 1.6f;
                        }
                    }
                }
            }
        }
    }
}

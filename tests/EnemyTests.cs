/*
 * Scripted scenes check how each enemy type acts on dominoes, on lives and on the dragon count.
 * Each case resets the game with Host.Fresh, builds its scene inside the Levels.Start callback,
 * and captures the created objects in locals for later use. It then moves objects or topples
 * dominoes by hand and advances the engine by steps or seconds before asserting. Most cases end
 * with Host.NoErrors, so any error logged while the scene runs fails them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Builds a physics body whose Rigidbody is kinematic unless told otherwise, plus a
    /// SphereCollider of the given radius. The trigger flag lets enemies overlap dominoes (trigger)
    /// or hit them solidly (not trigger).
    /// </summary>
    static GameObject Body(string name, Vector3 position, float radius, bool trigger, bool kinematic = true)
    {
        GameObject go = Levels.Marker(name, position, typeof(Rigidbody));
        go.GetComponent<Rigidbody>().isKinematic = kinematic;
        SphereCollider collider = go.AddComponent<SphereCollider>();
        collider.radius = radius;
        collider.isTrigger = trigger;
        return go;
    }

    /// <summary>
    /// Builds a parent object with one trigger BoxCollider child per position. The returned parent
    /// is used as an enemy's attackBoxesParent, so placing the enemy at one of these positions puts
    /// it inside an attack box.
    /// </summary>
    static GameObject Boxes(string name, params Vector3[] positions)
    {
        GameObject parent = Scenes.Obj(name);
        foreach (Vector3 p in positions)
        {
            GameObject box = Scenes.Obj("Box", parent.transform, typeof(BoxCollider));
            box.transform.position = p;
            box.GetComponent<BoxCollider>().isTrigger = true;
        }
        return parent;
    }

    [Fact]
    public void LittleDragonFliesThroughTheNextDominoWhenTheLineBreaks()
    {
        Host.Fresh();
        // With the dragon owned, the level is expected to start with two dragons.
        LevelCounter.dragonOwned = true;
        LittleDragon dragon = null;
        Levels.Start(() =>
        {
            GameObject path = Scenes.Obj("DragonPath");
            // Four path points at x=3, y=3 run from z=-10 to z=20, and the dragon starts on the
            // first one, behind the domino line.
            foreach (float z in new[] { -10f, 0f, 10f, 20f }) Scenes.Obj("Point", path.transform).transform.position = new Vector3(3f, 3f, z);
            GameObject go = Levels.Marker("LittleDragon", new Vector3(3f, 3f, -10f), typeof(Rigidbody), typeof(Animation));
            go.GetComponent<Animation>().Play("fly forward");
            go.GetComponent<Rigidbody>().mass = 100f;
            dragon = go.AddComponent<LittleDragon>();
            Scenes.DominoRow(DominoType.Pushable, new Vector3(0f, 0.5f, 0f), 1, 0f, Scenes.Effect("PushableGlow"));
            Scenes.DominoRow(DominoType.Standard, new Vector3(0f, 0.5f, 1.5f), 3, 1.5f);
        });
        Assert.Equal(2, GameController.inst.dragons);
        Assert.True(dragon.transform.position.z < -1f);
        // Sorting by z lists the line in order. Hiding row[2] leaves a gap, so toppling row[1]
        // cannot reach row[3] on its own and the line counts as broken.
        GameObject[] row = Object.FindObjectsOfType<DominoData>().OrderBy(d => d.transform.position.z).Select(d => d.gameObject).ToArray();
        row[2].SetActive(false);
        Levels.Topple(row[1].transform);
        Engine.Run(1.7f);
        // Breaking the line spends one dragon, switches the dragon into push mode and logs a
        // "dragonUsed" analytics event.
        Assert.Equal(1, GameController.inst.dragons);
        Assert.True(dragon.pushMode);
        Assert.Contains(Analytics.events, e => e.Key == "dragonUsed");
        Rigidbody pushed = row[3].GetComponent<Rigidbody>();
        // Steps at most 150 frames, stopping once row[3] moves toward -z faster than 1 unit per
        // second, which shows the dragon has reached it.
        for (int i = 0; i < 150 && pushed.velocity.z > -1f; i++) Engine.Step();
        Assert.True(pushed.velocity.z < -1f);
        Levels.Topple(pushed);
        Engine.Run(1f);
        Assert.Equal(DominoState.Fallen, row[3].GetComponent<DominoData>().dominoState);
        // The count stays at 1 and lives stay at 40, so finishing the line with the dragon's help
        // costs nothing more.
        Assert.Equal(1, GameController.inst.dragons);
        Assert.Equal(40, LevelCounter.lives);
        Assert.False(LevelCounter.gameOver);
        Host.NoErrors();
    }

    [Fact]
    public void EnemyPatrolsChasesAFloatingDominoAndGoesBackToPatrol()
    {
        Host.Fresh();
        GoalMovement enemy = null;
        DominoData_Shootable floater = null;
        Levels.Start(() =>
        {
            // The tiger starts on the first patrol point (x=-10). The second point is at x=-20.
            GameObject go = Body("Tiger", new Vector3(-10f, 0.5f, 0f), 0.5f, false);
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<Animation>();
            enemy = go.AddComponent<GoalMovement>();
            enemy.patrolPointsParent = Scenes.Obj("Patrol");
            foreach (float x in new[] { -10f, -20f }) Scenes.Obj("Point", enemy.patrolPointsParent.transform).transform.position = new Vector3(x, 0.5f, 0f);
            GameObject zone = Levels.Marker("ChaseZone", new Vector3(0f, 1f, 0f), typeof(BoxCollider));
            zone.GetComponent<BoxCollider>().isTrigger = true;
            // A 6-unit cube at the origin spans -3 to 3 on each axis, so the floater at x=20
            // starts outside it.
            zone.GetComponent<BoxCollider>().size = new Vector3(6f, 6f, 6f);
            zone.AddComponent<ChaseZone>().enemy = go;
            floater = Levels.Floater("Floater", new Vector3(20f, 0.5f, 0f));
        });
        Engine.Run(2f);
        Assert.False(enemy.isChasing);
        // After 2 seconds the tiger has walked more than 3 units toward the x=-20 point and has
        // not started chasing.
        Assert.True(enemy.transform.position.x < -13f);
        Assert.Equal("walk", enemy.GetComponent<Animation>().current);

        floater.transform.position = new Vector3(0f, 1f, 0f);
        Engine.Run(0.1f);
        Assert.True(enemy.isChasing);
        // Chasing raises the agent speed to 4 and aims it at the floater's position.
        Assert.Equal(4f, enemy.GetComponent<NavMeshAgent>().speed);
        Assert.Equal(new Vector3(0f, 1f, 0f), enemy.GetComponent<NavMeshAgent>().destination);
        floater.gameObject.SetActive(false);
        Engine.Run(0.1f);
        // Deactivating the chased floater ends the chase, and the speed drops back to 2.
        Assert.False(enemy.isChasing);
        Assert.Equal(2f, enemy.GetComponent<NavMeshAgent>().speed);
        Host.NoErrors();
    }

    [Fact]
    public void PhoenixPushesAStandingDominoAndKillsAFloatingOne()
    {
        Host.Fresh();
        GameObject phoenix = null;
        Levels.Start(() =>
        {
            // The outer trigger sphere has radius 1.5, and the child "Body" sphere has radius 0.6.
            phoenix = Body("Phoenix", new Vector3(0f, 0.5f, 20f), 1.5f, true);
            Scenes.Obj("Body", phoenix.transform, typeof(SphereCollider)).GetComponent<SphereCollider>().radius = 0.6f;
            phoenix.AddComponent<AudioSource>();
            phoenix.AddComponent<Animation>();
            phoenix.AddComponent<PhoenixAttack>().attackBoxesParent = Boxes("PhoenixBoxes", new Vector3(0f, 0.5f, 30f));
            Levels.Domino<DominoData>("Standing", new Vector3(0f, 0.5f, 0f), DominoType.Standard, false);
            Levels.Floater("Floater", new Vector3(0f, 0.5f, -20f));
        });
        Engine.Step();
        Assert.Equal(1f, phoenix.GetComponent<AudioSource>().volume);
        // Moving to z=0.5 puts the standing domino at z=0 inside the 1.5 radius, and the domino is
        // expected to be pushed toward -z.
        phoenix.transform.position = new Vector3(0f, 0.5f, 0.5f);
        Engine.Run(0.1f);
        Assert.True(GameObject.Find("Standing").GetComponent<Rigidbody>().velocity.z < -1f);

        // z=30 is the single attack box, so the claw attack animation starts.
        phoenix.transform.position = new Vector3(0f, 0.5f, 30f);
        Engine.Run(0.1f);
        Assert.Equal("flyClawsAttack", phoenix.GetComponent<Animation>().current);

        DominoData_Shootable floater = Object.FindObjectOfType<DominoData_Shootable>();
        Levels.Topple(floater);
        Engine.Step();
        // The floater must be toppled and set as the action domino before the phoenix reaches it.
        // Catching it deactivates it and costs one life, from 40 to 39.
        GameController.inst.SetActionDomino(floater.gameObject);
        phoenix.transform.position = floater.transform.position;
        Engine.Run(0.1f);
        Assert.False(floater.gameObject.activeSelf);
        Assert.Equal(39, LevelCounter.lives);
        Host.NoErrors();
    }

    [Fact]
    public void DragonShootsAFireballThatPushesADominoAndBurnsOutOnTheGround()
    {
        Host.Fresh();
        GameObject dragon = null;
        Levels.Start(() =>
        {
            dragon = Body("Dragon", new Vector3(0f, 5f, 40f), 1f, true);
            dragon.AddComponent<AudioSource>();
            DragonAttack attack = dragon.AddComponent<DragonAttack>();
            attack.attackBoxesParent = Boxes("DragonBoxes", new Vector3(0f, 5f, 30f));
            attack.fireballGoalsParent = Scenes.Obj("FireballGoals");
            // The single fireball goal at (0, 0.5, 2) lies below and ahead of the emitter at z=40.
            // The target at z=9.6 sits on that path, close to the goal.
            Scenes.Obj("Goal", attack.fireballGoalsParent.transform).transform.position = new Vector3(0f, 0.5f, 2f);
            attack.fireballEmitter = Levels.Marker("Emitter", new Vector3(0f, 5f, 40f));
            GameObject fireball = Scenes.Obj("Fireball", null, typeof(Rigidbody));
            fireball.AddComponent<SphereCollider>().isTrigger = true;
            fireball.AddComponent<DragonFireball>();
            attack.fireballPrefab = Engine.MakePrefab(fireball);
            attack.fireballHitPrefab = Scenes.Effect("FireballHit");
            Levels.Domino<DominoData>("Target", new Vector3(0f, 0.5f, 9.6f), DominoType.Standard, false);
        });
        // Entering the attack box at z=30 fires within one step: a Fireball clone moving toward -z
        // faster than 100 units per second, and the attack sound playing.
        dragon.transform.position = new Vector3(0f, 5f, 30f);
        Engine.Step();
        GameObject fireball = GameObject.Find("Fireball(Clone)");
        Assert.True(fireball.GetComponent<Rigidbody>().velocity.z < -100f);
        Assert.True(dragon.GetComponent<AudioSource>().isPlaying);
        Engine.Run(0.2f);
        // Within 0.2 s the fireball reaches the target, pushes it toward -z and leaves a
        // FireballHit effect.
        Assert.True(GameObject.Find("Target").GetComponent<Rigidbody>().velocity.z < -10f);
        Assert.NotNull(GameObject.Find("FireballHit(Clone)"));
        Engine.Run(1.1f);
        // After a further 1.1 s the fireball clone no longer exists.
        Assert.Null(GameObject.Find("Fireball(Clone)"));
        Host.NoErrors();
    }

    [Fact]
    public void KillerColliderDestroysTheActionDominoAndEndsTheTry()
    {
        Host.Fresh();
        Levels.Start(() =>
        {
            GameObject killer = Body("Spikes", new Vector3(0f, 0.5f, 20f), 0.5f, false);
            killer.AddComponent<KillDominoOnCollision>();
            Levels.Domino<DominoData>("Victim", new Vector3(0f, 0.5f, 0f), DominoType.Standard, false);
        });
        GameObject victim = GameObject.Find("Victim");
        GameController.inst.SetActionDomino(victim);
        // At 20 units per second along z, the victim covers the 20 units to the spikes within the
        // 1 s run.
        victim.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 20f);
        Engine.Run(1f);
        // Hitting the spikes as the action domino deactivates it and costs one life.
        Assert.False(victim.activeSelf);
        Assert.Equal(39, LevelCounter.lives);
        Host.NoErrors();
    }

    [Fact]
    public void MeteorDropsAFloatingDominoAndEndsTheTry()
    {
        Host.Fresh();
        Levels.Start(() =>
        {
            Body("Meteor", new Vector3(0f, 1.5f, 20f), 1f, false).AddComponent<MeteorCollision>();
            Levels.Floater("Floater", new Vector3(0f, 0.5f, 0f));
        }, 5, true);
        DominoData_Shootable floater = Object.FindObjectOfType<DominoData_Shootable>();
        Levels.Topple(floater);
        Engine.Step();
        GameObject.Find("Meteor").transform.position = floater.transform.position;
        Engine.Run(0.1f);
        // The meteor fells the floater and costs one life. After a further 1.2 s exactly one
        // notice is open, with the expected hint text.
        Assert.Equal(DominoState.Fallen, floater.dominoState);
        Assert.Equal(39, LevelCounter.lives);
        Engine.Run(1.2f);
        Assert.Equal("Don't let the <color=yellow>big enemy</color>\ncatch your active domino!", Host.NoticeText(Host.Notices().Single()));
    }

    [Fact]
    public void MammothAttacksOnItsBoxesAndKnocksAFloatingDominoAway()
    {
        Host.Fresh();
        GameObject mammoth = null;
        Levels.Start(() =>
        {
            mammoth = Body("Mammoth", new Vector3(0f, 0.5f, 40f), 1f, true);
            mammoth.AddComponent<AudioSource>();
            mammoth.AddComponent<Animation>();
            mammoth.AddComponent<MammothAttack>().attackBoxesParent = Boxes("MammothBoxes", new Vector3(0f, 0.5f, 30f));
            mammoth.AddComponent<MammothHit>();
            Levels.Floater("Floater", new Vector3(0f, 0.5f, 0f));
        });
        mammoth.transform.position = new Vector3(0f, 0.5f, 30f);
        Engine.Step();
        // Standing on an attack box starts "Run Attack", and 0.3 s later the mammoth is back to
        // "Walk".
        Assert.Equal("Run Attack", mammoth.GetComponent<Animation>().current);
        Engine.Run(0.3f);
        Assert.Equal("Walk", mammoth.GetComponent<Animation>().current);

        DominoData_Shootable floater = Object.FindObjectOfType<DominoData_Shootable>();
        Levels.Topple(floater);
        Engine.Step();
        mammoth.transform.position = floater.transform.position;
        Engine.Run(0.1f);
        Assert.Equal(DominoState.Fallen, floater.dominoState);
        // The hit knocks the fallen floater toward +x faster than 10 units per second.
        Assert.True(floater.GetComponent<Rigidbody>().velocity.x > 10f);
        Host.NoErrors();
    }
}

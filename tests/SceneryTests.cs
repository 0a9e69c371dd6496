/*
 * Builds one level holding a path follower, a circling object, a nav agent with random goals, a
 * rolling boulder, a crystal sequencer, a pulsing particle system, a distance-culled swarm and a
 * spawn box. It then runs the level and checks each object's motion or state. The first checks
 * come after 1 s. The camera is then moved away and a stone is placed in the spawn box to check
 * culling and the spawn test.
 */
using UnityEngine;
using Xunit;

public class SceneryTests
{
    [Fact]
    public void SceneryMovesPulsesCullsAndTellsWhetherItsSpawnPointIsClear()
    {
        Host.Fresh();
        GameObject follower = null, circler = null, pig = null, roller = null, crystal = null, pulse = null, culled = null, spawn = null;
        Levels.Start(() =>
        {
            follower = Levels.Marker("Bird", new Vector3(0f, 5f, 0f), typeof(Rigidbody));
            // The heavy bird heads for the goal at x = 20 and then back to 0. After 1 s it should
            // be past x = 1, no faster than 5.5, and facing +x because doOrient is set.
            follower.GetComponent<Rigidbody>().mass = 100f;
            FollowPath path = follower.AddComponent<FollowPath>();
            path.doOrient = true;
            path.goalsParent = Scenes.Obj("BirdGoals");
            Scenes.Obj("Goal", path.goalsParent.transform).transform.position = new Vector3(20f, 5f, 0f);
            Scenes.Obj("Goal", path.goalsParent.transform).transform.position = new Vector3(0f, 5f, 0f);
            circler = Levels.Marker("Moon", new Vector3(0f, 20f, 0f));
            CircularMotion circle = circler.AddComponent<CircularMotion>();
            circle.radius = 2f;
            // A radius of 2 at π rad/s makes half a turn in 1 s, which ends 2 from the centre on
            // its -x side.
            circle.speed = Mathf.PI;
            pig = Levels.Marker("Pig", new Vector3(0f, 0f, 0f), typeof(NavMeshAgent));
            RandomNavGoals goals = pig.AddComponent<RandomNavGoals>();
            // Goals are drawn from the 5 to 6 square, so after 1 s the pig is within 4.5 of the
            // square's centre (5.5, 0, 5.5).
            goals.minX = 5f; goals.maxX = 6f; goals.minZ = 5f; goals.maxZ = 6f;
            roller = Levels.Marker("Boulder", new Vector3(0f, 0f, -10f), typeof(Rigidbody), typeof(RollAlongVelocity));
            crystal = Levels.Marker("Crystal", new Vector3(-5f, 0f, 0f));
            CrystalSequencer sequencer = crystal.AddComponent<CrystalSequencer>();
            sequencer.durations.Add(1f);
            sequencer.durations.Add(1f);
            // There are two 1 s steps, with a teleport to CrystalTarget at x = -15 on the second.
            // At 1.35 s the crystal is shrunk below 0.5 and moved, and at 2.35 s it is back at
            // full scale.
            sequencer.teleportIndices = new System.Collections.Generic.List<int> { 1 };
            sequencer.teleportPositionObject = Levels.Marker("CrystalTarget", new Vector3(-15f, 0f, 0f));
            pulse = Levels.Marker("Glow", Vector3.zero, typeof(ParticleSystem));
            Pulsate pulsate = pulse.AddComponent<Pulsate>();
            pulsate.pulsateDuration = 2f; pulsate.pulsateMinValue = 1f; pulsate.pulsateMaxValue = 3f;
            culled = Levels.Marker("Fireflies", new Vector3(0f, -5f, 17f), typeof(DeactivateByDistance));
            GameObject swarm = Scenes.Obj("Swarm", culled.transform, typeof(ParticleSystemRenderer));
            Scenes.Obj("Fly", swarm.transform);
            spawn = Levels.Marker("SpawnBox", new Vector3(30f, 0.5f, 0f), typeof(BoxCollider), typeof(SpawnBox));
            spawn.GetComponent<BoxCollider>().isTrigger = true;
        });
        roller.GetComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 2f);
        Engine.Run(1f);

        Assert.True(follower.transform.position.x > 1f);
        Assert.True(follower.GetComponent<Rigidbody>().velocity.magnitude <= 5.5f);
        Assert.True(follower.transform.forward.x > 0.9f);
        Assert.Equal(2f, Vector3.Distance(circler.transform.position, new Vector3(0f, 20f, 0f)), 3);
        Assert.True(circler.transform.position.x < -1.9f);
        Assert.True(Vector3.Distance(pig.transform.position, new Vector3(5.5f, 0f, 5.5f)) < 4.5f);
        Assert.Equal(30f, Vector3.Angle(roller.transform.up, Vector3.up), 0);
        // The start size follows min + (max − min) × PingPong(t, 2) / 2. At t = 1 that is 1 + 2 ×
        // 1 / 2 = 2.
        Assert.Equal(1f + 2f * Mathf.PingPong(Time.time, 2f) / 2f, pulse.GetComponent<ParticleSystem>().startSize, 3);
        Assert.True(culled.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.True(spawn.GetComponent<SpawnBox>().spawnPointClear);

        Engine.Run(0.35f);
        Assert.True(crystal.transform.localScale.x < 0.5f);
        Assert.Equal(-15f, crystal.transform.position.x);
        Engine.Run(1f);
        Assert.Equal(1f, crystal.transform.localScale.x);
        // With the camera at z = 60, the fireflies at z = 17 should have their swarm's child
        // deactivated and its renderer disabled.
        Camera.main.transform.position = new Vector3(0f, 10f, 60f);
        // A stone inside the spawn box makes its point not clear, and moving the stone to x = 40
        // clears it again.
        GameObject stone = Scenes.Domino("Stone", null, new Vector3(30f, 0.5f, 0f));
        Engine.Run(0.2f);
        Assert.False(culled.transform.GetChild(0).GetChild(0).gameObject.activeSelf);
        Assert.False(culled.transform.GetChild(0).GetComponent<Renderer>().enabled);
        Assert.False(spawn.GetComponent<SpawnBox>().spawnPointClear);
        stone.transform.position = new Vector3(40f, 0.5f, 0f);
        Engine.Run(0.1f);
        Assert.True(spawn.GetComponent<SpawnBox>().spawnPointClear);
        Host.NoErrors();
    }
}

/*
 * Tests the Magnet and Quantum scenes, and through shared theories Turbine as well: movement and
 * pole flips, where spawned enemies and walls come from and go, magnetic push and pull, the
 * shrinking spawn period, how a run ends, and restart and escape. Helpers make the spawn prefab
 * inactive before the run, so each clone, which Instantiate gives the prefab's active state, stays
 * still until a test switches it on and places it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MagnetTests : SceneTest
{
    static string Time => Get<Text>("Time").text;

    static GameObject Player => MagnetGameManager.instance.GetPlayer().gameObject;

    static string Material(GameObject o) => o.GetComponent<MeshRenderer>().material.name;

    // Starts a run whose spawned enemies stay inert, then brings one in at (x, 0) standing still.
    MagnetEnemy Enemy(float x, bool samePole)
    {
        Load("Magnet");
        // Clones copy this inactive state, so spawned enemies do nothing until a test activates
        // one.
        MagnetGameManager.instance.enemyPrefab.SetActive(false);
        Do("press Space");
        GameObject enemy = Find("Enemy(Clone)");
        enemy.SetActive(true);
        // Position and velocity are set after the first 0.02 s, replacing whatever the enemy took
        // on when it came in.
        Do("wait 0.02");
        enemy.transform.position = new Vector3(x, 0);
        enemy.GetComponent<Rigidbody>().velocity = Vector3.zero;
        MagnetEnemy magnet = enemy.GetComponent<MagnetEnemy>();
        // XOR with 0 keeps the player's pole and XOR with 1 flips it, so for a player pole of 1
        // the other pole is 0.
        magnet.pole = Player.GetComponent<MagnetPlayer>().pole ^ (samePole ? 0 : 1);
        return magnet;
    }

    [Fact]
    public void ArrowsMoveThePlayerWithinTheBoundaryAndSpaceFlipsThePole()
    {
        Load("Magnet");
        Assert.Equal("North", Material(Player));
        Assert.True(Find("StartPanel").activeSelf);
        MagnetGameManager.instance.enemyPrefab.SetActive(false);
        // The Space that starts the run leaves the pole North.
        Do("press Space", "wait 0.5");
        Assert.Equal("0.500", Time);
        Assert.Equal("North", Material(Player));
        Assert.DoesNotContain(lines, l => l.StartsWith("play MagnetEfx"));

        // Three seconds of left and down then drive the player into its bottom-left limit at (-12,
        // -9).
        Do("down RightArrow", "wait 1", "up RightArrow", "down LeftShift", "down UpArrow", "wait 1", "up UpArrow", "up LeftShift");
        Near(new Vector3(9, 3), Player.transform.position);
        Do("down LeftArrow", "down DownArrow", "wait 3", "up LeftArrow", "up DownArrow");
        Near(new Vector3(-12, -9), Player.transform.position);

        Do("press Space");
        Assert.Equal("South", Material(Player));
        Assert.Equal(1, Player.GetComponent<MagnetPlayer>().pole);
        Assert.Equal(new[] { "play MagnetEfx1" }, lines.Where(l => l.StartsWith("play MagnetEfx")));
    }

    [Fact]
    public void EnemiesComeFromAnEdgeAimedAtThePlayerAndGoPastIt()
    {
        Load("Magnet");
        Do("press Space", "wait 0.02");
        GameObject enemy = Find("Enemy(Clone)");
        Vector3 p = enemy.transform.position;
        // Spawned just beyond 12.8 in x or 9.8 in y, and moving within about 8 degrees of a
        // straight line to the origin, since the dot product exceeds 0.99.
        Assert.True(Mathf.Abs(p.x) > 12.8f || Mathf.Abs(p.y) > 9.8f);
        Assert.True(Vector3.Dot(enemy.GetComponent<Rigidbody>().velocity.normalized, -p.normalized) > 0.99f);
        Assert.Equal(enemy.GetComponent<MagnetEnemy>().pole == 0 ? "North" : "South", Material(enemy));

        MagnetGameManager game = MagnetGameManager.instance;
        // The limits are inclusive: (13, -10) is inside, and 13.01 in x or -10.01 in y is outside.
        Assert.True(game.IsInBoundary(new Vector2(13, -10)));
        Assert.False(game.IsInBoundary(new Vector2(13.01f, 0)));
        Assert.False(game.IsInBoundary(new Vector2(0, -10.01f)));
        // At 20 per second, one 0.05 s wait carries it 1 unit, to x = 13.9, outside the limit, and
        // it is destroyed.
        enemy.transform.position = new Vector3(12.9f, 0);
        enemy.GetComponent<Rigidbody>().velocity = new Vector3(20, 0);
        Do("wait 0.05");
        Assert.True(enemy == null);
    }

    [Fact]
    public void TheSamePolePushesAndTheOtherPulls()
    {
        // A repelled enemy at x = 3 gains velocity in +x, an attracted one in -x.
        Rigidbody same = Enemy(3, true).GetComponent<Rigidbody>();
        Do("wait 0.05");
        Assert.True(same.velocity.x > 0);

        Rigidbody other = Enemy(3, false).GetComponent<Rigidbody>();
        Do("wait 0.05");
        Assert.True(other.velocity.x < 0);
    }

    [Fact]
    public void AnEnemyOfTheOtherPoleEndsTheRunAndOneOfTheSamePoleDoesNot()
    {
        // Moving at -5 from x = 1, the same-pole enemy would reach x = -1.5 in 0.5 s if nothing
        // pushed it, yet the run goes on.
        Enemy(1, true).GetComponent<Rigidbody>().velocity = new Vector3(-5, 0);
        Do("wait 0.5");
        Assert.True(MagnetGameManager.instance.IsRunning());

        Enemy(1, false).GetComponent<Rigidbody>().velocity = new Vector3(-5, 0);
        Do("wait 0.5");
        RunEnded("MagnetEfx2");
    }
}

public class MagnetQuantumTests : SceneTest
{
    // The time between spawns goes 2, 1.6, 1.2, 0.8, then stays at 0.5.
    [Theory]
    [InlineData("Magnet", "Enemy(Clone)")]
    [InlineData("Quantum", "Wall(Clone)")]
    public void TheSpawnPeriodShrinksEveryTenSecondsToItsFloor(string scene, string spawned)
    {
        Load(scene);
        dynamic game = scene == "Magnet" ? MagnetGameManager.instance : QuantumGameManager.instance;
        ((GameObject)(scene == "Magnet" ? game.enemyPrefab : game.wallPrefab)).SetActive(false);
        Do("press Space");
        var times = new List<float> { Time.time };
        while (Time.time < times[0] + 50)
        {
            // Steps of 0.0167 s give about 60 per second; times[0] is the press, which counts as
            // the first spawn, so a new time is recorded when the clone count passes the entries
            // so far.
            Do("wait 0.0167");
            if (All(spawned).Length > times.Count)
            {
                times.Add(Time.time);
            }
        }
        // Gaps are rounded to a tenth, which hides the up-to-one-step lateness of each detection,
        // and are deduplicated in order.
        var periods = times.Skip(1).Select((t, i) => (float)System.Math.Round(t - times[i], 1)).Distinct();
        Assert.Equal(new[] { 2f, 1.6f, 1.2f, 0.8f, 0.5f }, periods);
    }

    [Theory]
    [InlineData("Magnet")]
    [InlineData("Quantum")]
    [InlineData("Turbine")]
    public void RestartSetsAFreshReadyPhaseAndEscapeGoesBackToIntro(string scene)
    {
        Load(scene);
        // The manager is the first MonoBehaviour on the object named after the scene, and dynamic
        // lets one GameOver call serve all three scenes.
        dynamic game = Find(scene + "GameManager").GetComponents<MonoBehaviour>()[0];
        Do("press Space", "wait 1");
        game.GameOver();
        Do("wait 2.1", "click Restart");
        Assert.Empty(GameObject.FindGameObjectsWithTag("Enemy"));
        Assert.True(Find("StartPanel").activeSelf);
        Assert.False(Find("EndPanel").activeSelf);
        Assert.Equal("0.000", Get<Text>("Time").text);
        Do("press Space", "wait 1");
        Assert.Equal("1.000", Get<Text>("Time").text);
        Do("press Escape", "wait 0.05");
        Assert.Equal("Intro", UnityEngine.SceneManagement.SceneManager.sceneName);
    }
}

public class QuantumTests : SceneTest
{
    static GameObject Player => QuantumGameManager.instance.GetPlayer().gameObject;

    // Starts a run whose spawned walls stay inert.
    void Start()
    {
        Load("Quantum");
        QuantumGameManager.instance.wallPrefab.SetActive(false);
        Do("press Space");
    }

    // Brings the next spawned wall in.
    GameObject Wall()
    {
        // The first clone that All returns which is still inactive.
        GameObject wall = All("Wall(Clone)").First(w => !w.activeSelf);
        wall.SetActive(true);
        Do("wait 0.02");
        return wall;
    }

    // Brings a wall in, and moves the player to a point given by the wall's direction.
    GameObject Wall(float along, float across)
    {
        GameObject wall = Wall();
        // d points from the centre to the wall and (-d.y, d.x) is d turned a quarter
        // anticlockwise: for a wall at (8, 0), Wall(0, 3) puts the pointer at (0, 3) and Wall(4,
        // 0) at (4, 0).
        Vector3 d = wall.transform.position.normalized;
        Do("mouse " + Pixel(along * d + across * new Vector3(-d.y, d.x)), "wait 0.2");
        return wall;
    }

    [Fact]
    public void ThePlayerJumpsToThePointerAtMostEveryTenthOfASecond()
    {
        Start();
        // The expected (2, 1) is 60 and 30 px from the screen centre at 30 px per unit, which is
        // the stub camera at orthographic size 10 if it is centred; at 0.05 s the player has not
        // moved yet.
        Do("mouse 460 330", "wait 0.05");
        Near(Vector3.zero, Player.transform.position);
        Do("wait 0.06");
        Near(new Vector3(2, 1, -0.5f), Player.transform.position);
        Do("mouse 400 300", "wait 0.05");
        Near(new Vector3(2, 1, -0.5f), Player.transform.position);
    }

    [Fact]
    public void WallsComeFromTheRingFacingTheCentreAndGoPastIt()
    {
        Start();
        Do("mouse 700 580", "wait 0.15");
        GameObject wall = Wall();
        Vector3 p = wall.transform.position;
        float degrees = Mathf.Atan2(p.y, p.x) * Mathf.Rad2Deg;
        // The wall appears on the ring of 8 at a whole-degree angle, its local x axis pointing
        // outward, and it moves inward at 3 per second.
        Assert.InRange(p.magnitude, 7.9f, 8);
        Assert.Equal(System.Math.Round(degrees), degrees, 2);
        Assert.True(Vector3.Dot(wall.transform.rotation * new Vector3(1, 0), p.normalized) > 0.999f);
        Assert.True((wall.GetComponent<Rigidbody>().velocity + 3 * p.normalized).magnitude < 0.01f);
        // In 5.5 s at 3 per second it covers 16.5 units, past the far side of the ring.
        Do("wait 5.5");
        Assert.True(wall == null);
    }

    [Fact]
    public void WallsOnAnyRingLiveThroughTheirFirstStep()
    {
        Start();
        // Whole-degree points of a ring of 6 can round to just past it.
        QuantumGameManager.instance.spawnRadius = 6;
        Do("wait 20");
        // Each spawned clone in turn is switched on and must still exist after its first 0.02 s.
        for (int n = All("Wall(Clone)").Length; n > 0; n--)
        {
            Assert.True(Wall());
        }
    }

    [Fact]
    public void PassingWallsPlayTheEffectsByTurnsAndATouchEndsTheRun()
    {
        Start();
        // The pointer sits 3 units beside the wall's path, so the wall passes by; the first pass
        // plays effect 0 and the next plays effect 1.
        Wall(0, 3);
        Do("wait 5.5");
        Assert.Contains("play QuantumEfx0", lines);
        Assert.DoesNotContain("play QuantumEfx1", lines);
        Wall(0, 3);
        Do("wait 3");
        Assert.Contains("play QuantumEfx1", lines);
        Assert.True(QuantumGameManager.instance.IsRunning());

        // The player now stands 4 units along the wall's path, which a wall leaving the ring of 8
        // at 3 per second reaches in about 1.3 s.
        Wall(4, 0);
        Do("wait 1.5");
        RunEnded("QuantumEfx2");
    }
}

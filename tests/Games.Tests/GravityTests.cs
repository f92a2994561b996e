/*
 * Drives the Gravity scene with scripted keys, clicks, scrolls and waits, and checks its ready
 * phase, spawning, click links, enemy chase and stun, the end of a run, restart and camera
 * controls. Start places the ready-phase objects and the enemy, presses Space, then destroys
 * whatever the press spawned, so each test runs from known places. Sounds are checked through the
 * "play" lines that the stub AudioSource logs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GravityTests : SceneTest
{
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);

    static bool Line(GameObject o) => o.GetComponent<LineRenderer>().enabled;

    static string Time => Get<Text>("Time").text;

    /// <summary>
    /// Aims the pointer at the object's pixel, presses the left button and waits 0.6 s before the
    /// caller checks anything.
    /// </summary>
    void Click(GameObject o) => Do("mouse " + Pixel(o.transform.position), "press Mouse0", "wait 0.6");

    // Places the objects of the ready phase, starts, and removes what the start spawned at random.
    GameObject[] Start(params Vector3[] places)
    {
        GameObject[] objects = Tagged("Object");
        GameObject enemy = Tagged("Enemy")[0];
        for (int i = 0; i < objects.Length; i++)
        {
            // Objects beyond the given places line up at x = -11 from y = -7, so with no places
            // the fourth (i = 3) goes to (-11, -4).
            objects[i].transform.position = i < places.Length ? places[i] : new Vector3(-11, -7 + i);
        }
        // The place after the objects' own belongs to the enemy: with eight objects that is
        // places[8].
        enemy.transform.position = places.Length > objects.Length ? places[objects.Length] : new Vector3(-12, 8);
        Do("press Space");
        // Except keeps only what appeared with the press; the first enemy is left out by hand,
        // since it is not in objects.
        foreach (GameObject o in Tagged("Object").Concat(Tagged("Enemy")).Except(objects).Where(o => o != enemy))
        {
            Object.Destroy(o);
        }
        // Objects come in tag order, then the enemy, so with eight objects o[8] is the enemy.
        return objects.Append(enemy).ToArray();
    }

    [Fact]
    public void ReadyThenSpaceStartsARunThatKeepsSpawning()
    {
        Load("Gravity");
        Assert.Equal(8, Tagged("Object").Length);
        Assert.All(Tagged("Object").Concat(Tagged("Enemy")), o => Assert.True(Mathf.Abs(o.transform.position.x) <= 12 && Mathf.Abs(o.transform.position.y) <= 8));
        Assert.True(Find("StartPanel").activeSelf);
        Assert.Equal("0.000", Time);

        // Enemies that stand still keep the run going.
        GravityGameManager.instance.enemyPrefab.GetComponent<GravityEnemy>().speed = 0;
        Tagged("Enemy")[0].GetComponent<GravityEnemy>().speed = 0;
        Do("press Space");
        // The spawn coroutines run to their first yield at once.
        Assert.Equal(9, Tagged("Object").Length);
        Assert.Equal(2, Tagged("Enemy").Length);
        Assert.False(Find("StartPanel").activeSelf);
        // The clock shows seconds to three decimals; by 10.1 s one more enemy has come.
        Do("wait 10.1");
        Assert.Equal("10.100", Time);
        Assert.Equal(3, Tagged("Enemy").Length);
        Assert.True(Tagged("Object").Length > 9);
    }

    [Fact]
    public void ClicksLinkAndUnlinkAndTheLinksPull()
    {
        Load("Gravity");
        // Five movable and three fixed objects on a ring of radius 6.
        GameObject[] o = Start(Enumerable.Range(0, 8).Select(i => 6 * new Vector3(Mathf.Cos(i * 0.785f), Mathf.Sin(i * 0.785f))).ToArray());
        GameObject player = GravityGameManager.instance.GetPlayer().gameObject;

        Click(o[0]);
        Assert.True(Line(o[0]));
        Assert.Contains("play GravityEfx0", lines);
        Click(o[0]);
        Assert.False(Line(o[0]));
        Assert.Contains("play GravityEfx1", lines);

        // A fourth link drops the oldest; a fixed object links too.
        Click(o[1]);
        Click(o[2]);
        Click(o[3]);
        Click(o[6]);
        Assert.Equal(new[] { false, true, true, true }, new[] { o[1], o[2], o[3], o[6] }.Select(Line));
        // Links pull both ways: o[2] now lies inside radius 6, and the player is more than 0.1
        // from the origin.
        Assert.True(o[2].transform.position.magnitude < 5.9f);
        Assert.True(player.transform.position.magnitude > 0.1f);
        // The fixed object stays on its ring point although it is linked; i = 6 is 4.71 rad, about
        // 270 degrees, so roughly (0, -6).
        Near(new Vector3(6 * Mathf.Cos(6 * 0.785f), 6 * Mathf.Sin(6 * 0.785f)), o[6].transform.position);

        Click(player);
        Assert.DoesNotContain(o.Take(8), Line);
    }

    [Fact]
    public void AnEnemyChasesTheNearestMovableObjectAndIsStunnedByIt()
    {
        Load("Gravity");
        // Movable at (4, 0); a fixed object nearer the enemy at (8, 0), which is left alone.
        GameObject[] o = Start(new Vector3(4, 0), new Vector3(-11, -7), new Vector3(-11, -5), new Vector3(-11, -3), new Vector3(-11, -1),
            new Vector3(8, 2), new Vector3(-11, 1), new Vector3(-11, 3), new Vector3(8, 0));
        GameObject enemy = o[8];
        Do("wait 0.1");
        // After 0.1 s the enemy at (8, 0) already heads left at over 1.9 per second, towards the
        // movable object at (4, 0) and not the nearer fixed one at (8, 2).
        Assert.True(enemy.GetComponent<Rigidbody>().velocity.x < -1.9f);

        Do("wait 1.6");
        // A destroyed object compares equal to null; over the next 1.5 s the stunned enemy must
        // not move.
        Assert.True(o[0] == null);
        Vector3 stunned = enemy.transform.position;
        Do("wait 1.5");
        Near(stunned, enemy.transform.position);
    }

    [Fact]
    public void AnEnemyThatHitsThePlayerEndsTheRun()
    {
        Load("Gravity");
        // The enemy starts at (2, 0) with every object parked at the left edge, and one second is
        // enough for the run to end with GravityEfx2.
        Start(new Vector3(-11, 0), new Vector3(-11, -2), new Vector3(-11, -4), new Vector3(-11, -6), new Vector3(-11, 2),
            new Vector3(-11, 4), new Vector3(-11, 6), new Vector3(-9, 6), new Vector3(2, 0));
        Do("wait 1");
        RunEnded("GravityEfx2");
    }

    [Fact]
    public void RestartSetsAFreshReadyPhaseAndEscapeGoesBackToIntro()
    {
        Load("Gravity");
        GameObject[] old = Start(new Vector3(-11, 0), new Vector3(-11, -2), new Vector3(-11, -4), new Vector3(-11, -6), new Vector3(-11, 2),
            new Vector3(-11, 4), new Vector3(-11, 6), new Vector3(-9, 6), new Vector3(2, 0));
        // One notch zooms in to 9.5, and the restart must bring the size back to 10.
        Do("scroll 1", "wait 3", "click Restart");
        Assert.All(old, o => Assert.True(o == null));
        Assert.Equal(8, Tagged("Object").Length);
        Assert.Single(Tagged("Enemy"));
        Assert.True(Find("StartPanel").activeSelf);
        Assert.False(Find("EndPanel").activeSelf);
        Assert.Equal(10, Camera.main.orthographicSize);

        GravityGameManager first = GravityGameManager.instance;
        // Choice 0 is stored; Escape returns to Intro, the first Space loads that choice and the
        // second starts its run, which shows 1.000 a second later while the old manager is gone.
        PlayerPrefs.SetInt("selectedScene", 0);
        Do("press Escape", "wait 0.05", "press Space", "wait 0.05", "press Space", "wait 1");
        Assert.True(first == null);
        Assert.Equal("1.000", Time);
    }

    [Fact]
    public void TheWheelZoomsWithinOneAndTwentyFiveAndADragPans()
    {
        Load("Gravity");
        Do("scroll 1");
        // One notch in takes 10 to 9.5; at that rate 40 notches out and 60 in would pass 25 and 1,
        // so these asserts test the limits.
        Assert.Equal(9.5f, Camera.main.orthographicSize);
        for (int i = 0; i < 40; i++)
        {
            Do("scroll -1");
        }
        Assert.Equal(25, Camera.main.orthographicSize);
        for (int i = 0; i < 60; i++)
        {
            Do("scroll 1");
        }
        Assert.Equal(1, Camera.main.orthographicSize);

        // At size 1, a right-button drag 100 px right and 20 px down leaves the camera at (-5, 1,
        // -10); moving the pointer back after release must not move it again.
        Do("mouse 400 300", "down Mouse1", "wait 0.1", "mouse 500 280", "wait 0.1", "up Mouse1", "mouse 400 300", "wait 0.1");
        Near(new Vector3(-5, 1, -10), Camera.main.transform.position);
    }
}

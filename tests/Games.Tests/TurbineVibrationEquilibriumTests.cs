/*
 * Drives the Turbine, Vibration and Equilibrium scenes through the same command strings a player
 * would send, then reads their UI text, HP slider, object positions and the lines the game prints.
 * Turbine tests mostly begin with a Start helper that loads the scene, puts the pointer on the
 * player's side and starts a run, and some tests press R to check the restart.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TurbineTests : SceneTest
{
    static string Text(string name) => Get<Text>(name).text;

    static float Hp => Get<Slider>("HP").value;

    static TurbineGameManager Game => TurbineGameManager.instance;

    static GameObject Ball => Find("Ball(Clone)");

    // Starts with the pointer at the player's side of the ring.
    void Start()
    {
        Load("Turbine");
        Do("mouse 100 300", "press Space");
    }

    [Fact]
    public void ReadyThenTurnsOfThePointerAreCountedAcrossTheSeam()
    {
        Load("Turbine");
        Near(new Vector3(-4, 0), Find("Player(Clone)").transform.position);
        Near(Vector3.zero, Ball.transform.position);
        Assert.Equal(new[] { "0.000", "0" }, new[] { Text("Time"), Text("RemainingRotation") });
        Assert.Equal(1, Hp);

        // A turn and a quarter the other way round from 180 degrees, through 0.
        Start();
        // These pixels lie at 270, 0, 90, 180 and 270 degrees, so the pointer sweeps 450 degrees
        // and wraps past 360; five waits of 0.05 s give the 0.250 Time.
        foreach (string pixel in new[] { "400 0", "700 300", "400 600", "100 300", "400 0" })
        {
            Do("mouse " + pixel, "wait 0.05");
        }
        Near(new Vector3(0, -4), Find("Player(Clone)").transform.position);
        Assert.Equal("-1", Text("RemainingRotation"));
        Assert.Single(lines, "play TurbineEfx0");
        Assert.Equal("0.250", Text("Time"));
    }

    [Fact]
    public void TheBallBouncesOffThePlayerAtItsSpeedAndLeavingTheArenaEndsTheRun()
    {
        Start();
        // By 1.2 s the ball has met the player at x -4 and been sent back at 4 units per second,
        // and two seconds later it is out of the arena.
        Do("wait 1.2");
        Assert.Contains("play TurbineEfx1", lines);
        Near(new Vector3(4, 0), Ball.GetComponent<Rigidbody>().velocity);
        Do("wait 2");
        Assert.Equal(0, Hp);
        RunEnded("TurbineEfx2");
    }

    [Fact]
    public void EachCheckGainsOrCostsHpByTheTurnsAgainstTheTarget()
    {
        Start();
        int Target() => int.Parse(Text("RemainingRotation"));
        // A short wait after each check lets the HP slider and the RemainingRotation text update;
        // missing by two and by one both cost 0.1, and a hit brings HP back to 1.
        Game.CheckRotation(0);
        Do("wait 0.05");
        Game.CheckRotation(Target() + 2);
        Do("wait 0.05");
        Assert.Equal(0.9f, Hp, 3);
        Game.CheckRotation(Target());
        Do("wait 0.05");
        Assert.Equal(1, Hp, 3);
        while (Target() == 0)
        {
            Game.CheckRotation(0);
            Do("wait 0.05");
        }
        Game.CheckRotation(Target() - 1);
        Do("wait 0.05");
        Assert.Equal(0.9f, Hp, 3);
    }

    [Fact]
    public void TheMostTurnsATargetAsksGrowEveryTwentySecondsToEight()
    {
        Start();
        // Hiding the ball keeps it from leaving the arena and ending the run during the 90 s of
        // waiting.
        Ball.SetActive(false);
        var field = typeof(TurbineGameManager).GetField("maxRotation", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        // Read halfway between the steps, at 10, 30, 50, 70 and 90 s.
        var seen = Enumerable.Range(0, 5).Select(i =>
        {
            // Select is deferred, so these waits run while Assert.Equal walks the sequence; the
            // value grows by 2 every 20 s from 3, so at 70 s it would be 9 but stays at 8.
            Do(i == 0 ? "wait 10" : "wait 20");
            return (int)field.GetValue(Game);
        });
        Assert.Equal(new[] { 3, 5, 7, 8, 8 }, seen);
    }
}

public class VibrationTests : SceneTest
{
    static string Time => Get<Text>("Time").text;

    [Fact]
    public void FollowingTheBallKeepsItAndALeftRingLosesIt()
    {
        Load("Vibration");
        GameObject ball = Find("Ball(Clone)");
        // 180 frames of 0.0167 s come to about 3.006 s, inside the 3 to 3.1 range checked below.
        for (int i = 0; i < 180; i++)
        {
            Do("mouse " + Pixel(ball.transform.position), "wait 0.0167");
        }
        Assert.True(VibrationGameManager.instance.IsRunning());
        Assert.InRange(float.Parse(Time), 3, 3.1f);

        // Leaving the pointer still for a second loses the ball, which stops the run and freezes
        // Time.
        Do("wait 1");
        Assert.False(VibrationGameManager.instance.IsRunning());
        string end = Time;
        Do("wait 1");
        Assert.Equal(end, Time);

        Do("press R", "wait 0.5");
        Assert.InRange(float.Parse(Time), 0.5f, 0.52f);
        Near(Vector3.zero, Find("Player(Clone)").transform.position);
        Assert.True(ball.transform.position.x > 1.4f);
    }
}

public class EquilibriumTests : SceneTest
{
    [Fact]
    public void ThePlayerBouncesOffBlocksMovesSidewaysAndRStartsAgain()
    {
        Load("Equilibrium");
        GameObject player = Find("Player(Clone)");
        Rigidbody rb = player.GetComponent<Rigidbody>();
        // The fall ends on the top face of the block at (0, -3).
        while (!lines.Contains("(0.00, -2.50, 0.00)"))
        {
            Do("wait 0.0167");
        }
        Do("wait 0.02");
        Assert.InRange(rb.velocity.y, 7.5f, 8);
        Do("wait 1");
        Assert.Equal(player.transform.position.y.ToString("0.000"), Get<Text>("Height").text);
        Assert.InRange(float.Parse(Get<Text>("MaximumHeight").text), 1, 1.3f);

        // Held right, it meets the side of the block at (3, 0) and does not pass it.
        player.transform.position = new Vector3(1.5f, 0);
        rb.velocity = Vector3.zero;
        // Held for 0.25 s at 8 units per second it would reach x 3.5 unhindered, yet it stops
        // between 1.9 and 2.01.
        Do("down RightArrow", "wait 0.05");
        Assert.Equal(8, rb.velocity.x);
        Do("wait 0.2", "up RightArrow");
        Assert.Contains(lines, l => l.StartsWith("(2.50,"));
        Assert.InRange(player.transform.position.x, 1.9f, 2.01f);

        // R resets MaximumHeight and leaves three blocks, so the restart does not add a second
        // set.
        Do("press R", "wait 0.02");
        Assert.Equal("0.000", Get<Text>("MaximumHeight").text);
        Assert.Equal(3, All("Block").Length);
    }

    [Fact]
    public void ABlockTurnedAQuarterBouncesThePlayerAlike()
    {
        Load("Equilibrium");
        GameObject player = Find("Player(Clone)");
        Rigidbody rb = player.GetComponent<Rigidbody>();
        // Its top face stays at y 0.5, but the contact point comes out a rounding off it.
        All("Block").First(b => b.transform.position.x == 3).transform.rotation = Quaternion.Euler(0, 0, 90);
        player.transform.position = new Vector3(3, 2);
        rb.velocity = Vector3.zero;
        while (!lines.Contains("(3.00, 0.50, 0.00)"))
        {
            Do("wait 0.0167");
        }
        Do("wait 0.02");
        Assert.InRange(rb.velocity.y, 7.5f, 8);
    }
}

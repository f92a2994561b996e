using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts as examples/Play does, and keeps what it prints.
public abstract class SceneTest : IDisposable
{
    protected readonly List<string> lines = new List<string>();

    protected SceneTest()
    {
        Debug.output = lines.Add;
        // Each test sees the same spawns, whatever ran before it.
        UnityEngine.Random.InitState(1);
        Commands.Start();
        Do("mouse 400 300");
    }

    protected void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
        }
    }

    // Loads a scene and lets its Start run.
    protected void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Do("wait 0.05");
    }

    protected static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name);

    protected static GameObject[] All(string name) => Engine.objects.Where(o => o.name == name).ToArray();

    protected static T Get<T>(string name) where T : Component => Find(name).GetComponent<T>();

    // The run has just ended: its effect played, Time stops and the EndPanel shows 2 s later.
    protected void RunEnded(string effect)
    {
        Assert.Contains("play " + effect, lines);
        string end = Get<Text>("Time").text;
        Assert.False(Find("EndPanel").activeSelf);
        Do("wait 2");
        Assert.Equal(end, Get<Text>("Time").text);
        Assert.True(Find("EndPanel").activeSelf);
    }

    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, actual.ToString());

    // Pixel of a world point on the 800 x 600 screen of a size-10 camera at the origin.
    protected static string Pixel(Vector3 p) => $"{p.x * 30 + 400} {p.y * 30 + 300}";

    public void Dispose()
    {
        Assert.DoesNotContain(lines, l => l.StartsWith("exception"));
    }
}

/*
 * Ends a Turbine run and submits its score to a URL, once with a ScoreServer serving there on a
 * background thread and once with nothing listening. Both cases check the Result text and whether
 * Submit can be pressed again.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine.UI;
using Xunit;

public class ScoreTests : SceneTest
{
    /// <summary>
    /// Binding to port 0 makes the system pick a free loopback port, which is released at once so
    /// the game can be pointed at it.
    /// </summary>
    static string FreeUrl()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return "http://localhost:" + port;
    }

    // A Turbine run whose ball leaves the arena, with its EndPanel showing and a nickname typed.
    string EndARun(string url)
    {
        ServerManager.instance.url = url;
        Load("Turbine");
        Do("press Space", "wait 3.5", "type ada", "click Submit");
        // Submit is disabled the moment it is clicked, before any answer arrives.
        Assert.False(Get<Button>("Submit").interactable);
        Do("wait 0.05");
        return Get<Text>("Result").text;
    }

    [Fact]
    public void SubmitPostsTheRunToTheLeaderboard()
    {
        string url = FreeUrl();
        ScoreServer server = new ScoreServer(url);
        new Thread(server.Serve) { IsBackground = true }.Start();
        try
        {
            Assert.Equal("Submit success", EndARun(url));
            var entry = Assert.Single(server.entries);
            Assert.Equal(("turbine", "ada"), (entry.theme, entry.name));
            Assert.Equal(Get<Text>("Time").text, float.Parse(entry.score).ToString("0.000"));
            Assert.False(Get<Button>("Submit").interactable);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void WithNoServerSubmitFailsAndCanBeClickedAgain()
    {
        Assert.Equal("Submit failure", EndARun(FreeUrl()));
        Assert.True(Get<Button>("Submit").interactable);
    }
}

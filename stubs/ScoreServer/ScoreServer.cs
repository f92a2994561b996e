// Stand-in for the leaderboard server that ServerManager posts to: POST /new with name, score and theme.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;

public class ScoreServer
{
    public readonly List<(string theme, string name, string score)> entries = new List<(string, string, string)>();
    readonly HttpListener listener = new HttpListener();

    public ScoreServer(string url)
    {
        listener.Prefixes.Add(url.TrimEnd('/') + "/");
        listener.Start();
    }

    public static void Main()
    {
        string url = Environment.GetEnvironmentVariable("SCORE_SERVER_URL") ?? "http://localhost:5080";
        ScoreServer server = new ScoreServer(url);
        Console.WriteLine("listening on " + url);
        server.Serve();
    }

    // Answers requests one at a time until stopped.
    public void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (HttpListenerException)
            {
                return;
            }

            context.Response.StatusCode = Answer(context.Request);
            context.Response.Close();
        }
    }

    public void Stop() => listener.Stop();

    // 200 and the entry kept, 400 for a form that lacks a field, 404 for anything else.
    int Answer(HttpListenerRequest request)
    {
        if (request.HttpMethod != "POST" || request.Url.AbsolutePath != "/new")
        {
            return 404;
        }

        var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
        string name = form["name"], score = form["score"], theme = form["theme"];
        if (name == null || score == null || theme == null)
        {
            return 400;
        }

        lock (entries)
        {
            entries.Add((theme, name, score));
        }
        Console.WriteLine(theme + " " + name + " " + score);
        return 200;
    }
}

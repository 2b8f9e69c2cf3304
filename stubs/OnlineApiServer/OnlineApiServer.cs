// Stand-in for the game's online API server: an HttpListener on the loopback address given as its
// argument (default http://127.0.0.1:8087/). A POST of a player's id, name and avatar URL to
// PREFIX + "register" keeps the player, prints them and answers "new" or "known".
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

public static class OnlineApiServer
{
    /// <summary>The registered players' names by id.</summary>
    public static readonly ConcurrentDictionary<string, string> players = new ConcurrentDictionary<string, string>();

    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:8087/";
        Start(prefix);
        Console.WriteLine("Online API listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string prefix)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        Task.Run(() =>
        {
            while (listener.IsListening)
                Answer(listener.GetContext());
        });
        return listener;
    }

    static void Answer(HttpListenerContext context)
    {
        string answer = "not found";
        context.Response.StatusCode = 404;
        if (context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath.EndsWith("/register"))
        {
            var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
            string playerId = form["playerId"];
            if (string.IsNullOrEmpty(playerId))
            {
                answer = "playerId missing";
                context.Response.StatusCode = 400;
            }
            else
            {
                answer = players.TryAdd(playerId, form["name"]) ? "new" : "known";
                players[playerId] = form["name"];
                context.Response.StatusCode = 200;
                Console.WriteLine("Player " + answer + ": " + playerId + ", " + form["name"] + ", " + form["avatarUrl"]);
            }
        }
        byte[] body = Encoding.UTF8.GetBytes(answer);
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}

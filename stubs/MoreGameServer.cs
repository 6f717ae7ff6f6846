// Stand-in for the more-games server, which can't be had here: an HTTP server on 127.0.0.1 that
// answers with the list in moregames.json and serves its icons (one blank placeholder PNG).
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class MoreGameServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    public readonly string url;

    public MoreGameServer(int port)
    {
        url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(url);
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    // A port on this machine that nothing listens on now.
    public static int FreePort()
    {
        var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    static string Data(string file) => Path.Combine(AppContext.BaseDirectory, file);

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (HttpListenerException) { return; }
            var body = context.Request.Url.AbsolutePath.EndsWith(".png")
                ? File.ReadAllBytes(Data("icon.png"))
                : Encoding.UTF8.GetBytes(List());
            context.Response.OutputStream.Write(body);
            context.Response.Close();
        }
    }

    string List()
    {
        var list = JsonNode.Parse(File.ReadAllText(Data("moregames.json")));
        foreach (var game in list["more_game"].AsArray())
            game["icon"] = url + game["icon"];
        return list.ToJsonString();
    }

    public void Dispose() => listener.Close();
}

// Stand-in for the game's web server, on 127.0.0.1 at a free port: the asset-bundle files under
// AssetBundles/ (GET and HEAD; a bundle is sent in pieces, as over a network).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

public class StandInServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string root = AppContext.BaseDirectory;

    public string Url { get; private set; }

    public static StandInServer Start()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var server = new StandInServer { Url = "http://127.0.0.1:" + port + "/" };
        server.listener.Prefixes.Add(server.Url);
        server.listener.Start();
        Task.Run(server.Serve);
        return server;
    }

    public void Stop() { listener.Stop(); }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Handle(context));
        }
    }

    void Handle(HttpListenerContext context)
    {
        HttpListenerResponse response = context.Response;
        try
        {
            string path = context.Request.Url.AbsolutePath.TrimStart('/');
            string file = Path.Combine(root, path);
            if (path.StartsWith("AssetBundles/") && !path.Contains("..") && File.Exists(file))
                SendFile(context.Request.HttpMethod, response, file);
            else
                response.StatusCode = 404;
        }
        finally
        {
            response.Close();
        }
    }

    static void SendFile(string method, HttpListenerResponse response, string file)
    {
        byte[] data = File.ReadAllBytes(file);
        response.ContentLength64 = data.Length;
        if (method == "HEAD") return;
        for (int offset = 0; offset < data.Length; offset += 16384)
        {
            response.OutputStream.Write(data, offset, Math.Min(16384, data.Length - offset));
            response.OutputStream.Flush();
            Thread.Sleep(15);
        }
    }
}

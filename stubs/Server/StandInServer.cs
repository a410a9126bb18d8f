// Stand-in for the game's web server, on 127.0.0.1 at a free port: the asset-bundle files under
// AssetBundles/ (GET and HEAD; a bundle is sent in pieces, as over a network) and the donations API
// (POST api.php keeps a donor, POST donat.php lists a bundle's donors).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

public class StandInServer
{
    readonly HttpListener listener = new HttpListener();
    readonly string root = AppContext.BaseDirectory;
    readonly List<Dictionary<string, string>> donors = new List<Dictionary<string, string>>();
    static readonly string[] donorFields = { "name", "email", "comment", "type", "transaction_id", "bundle" };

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
            else if (context.Request.HttpMethod == "POST" && (path == "api.php" || path == "donat.php"))
                SendText(response, path == "api.php" ? KeepDonor(Form(context.Request)) : ListDonors(Form(context.Request)));
            else
                response.StatusCode = 404;
        }
        finally
        {
            response.Close();
        }
    }

    static Dictionary<string, string> Form(HttpListenerRequest request)
    {
        string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
        return body.Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(pair => pair.Split('=', 2))
            .GroupBy(kv => WebUtility.UrlDecode(kv[0]))
            .ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First().Length > 1 ? g.First()[1] : ""));
    }

    /// <summary>"error|No field" for the first empty field, else the donor is kept: "ok|ok".</summary>
    string KeepDonor(Dictionary<string, string> form)
    {
        foreach (string field in donorFields)
            if (!form.TryGetValue(field, out string value) || value == "") return "error|No " + field;
        lock (donors) donors.Add(form);
        return "ok|ok";
    }

    string ListDonors(Dictionary<string, string> form)
    {
        form.TryGetValue("bundle", out string bundle);
        object[] data;
        lock (donors)
            data = donors.Where(d => d["bundle"] == bundle)
                .Select(d => (object)new { name = d["name"], type = int.TryParse(d["type"], out int t) ? t : 0 }).ToArray();
        return JsonSerializer.Serialize(new { success = true, message = "", data });
    }

    static void SendText(HttpListenerResponse response, string text)
    {
        byte[] data = Encoding.UTF8.GetBytes(text);
        response.ContentType = "text/plain; charset=utf-8";
        response.ContentLength64 = data.Length;
        response.OutputStream.Write(data, 0, data.Length);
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

// Stand-in for the Unity engine: WWW and UnityWebRequest over real HTTP (or a file path), scene
// management and Analytics, which prints each event.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.Events;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    /// <summary>GET, or POST of a form as url-encoded fields, on a background task; a path without a scheme is read from disk.</summary>
    public class WWW : IDisposable
    {
        internal static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        internal static List<Task> inFlight = new List<Task>();
        Task task;
        long received, total;
        byte[] data;
        string _error;

        public string url { get; private set; }

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            if (!url.StartsWith("http://") && !url.StartsWith("https://"))
            {
                string path = url.StartsWith("file://") ? url.Substring(7) : url;
                if (File.Exists(path)) data = File.ReadAllBytes(path);
                else _error = "Cannot open file " + path;
                task = Task.CompletedTask;
                return;
            }
            task = Task.Run(async () =>
            {
                try
                {
                    HttpResponseMessage response = form == null
                        ? await client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead)
                        : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                    total = response.Content.Headers.ContentLength ?? 0;
                    var buffer = new MemoryStream();
                    using (Stream stream = await response.Content.ReadAsStreamAsync())
                    {
                        var chunk = new byte[16384];
                        int n;
                        while ((n = await stream.ReadAsync(chunk, 0, chunk.Length)) > 0)
                        {
                            buffer.Write(chunk, 0, n);
                            received += n;
                        }
                    }
                    if (!response.IsSuccessStatusCode) _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    data = buffer.ToArray();
                }
                catch (Exception e)
                {
                    _error = e.Message;
                }
            });
            lock (inFlight) inFlight.Add(task);
        }

        /// <summary>A frame lasts at least as long in real time as downloads and requests in flight need, up to its own length.</summary>
        internal static void AwaitInFlight(float seconds)
        {
            Task[] pending;
            lock (inFlight)
            {
                inFlight.RemoveAll(t => t.IsCompleted);
                pending = inFlight.ToArray();
            }
            if (pending.Length > 0) Task.WaitAll(pending, (int)(seconds * 1000));
        }

        public bool isDone { get { return task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : total > 0 ? (float)received / total : 0f; } }
        public string error { get { return isDone ? _error : null; } }
        public byte[] bytes { get { return isDone ? data : null; } }
        public string text { get { return isDone && data != null ? Encoding.UTF8.GetString(data) : ""; } }
        /// <summary>
        /// The downloaded bytes are never decoded: every call builds a new blank 2 by 2 texture.
        /// Unity loads the image data into the texture.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2); } }

        /// <summary>
        /// threeD and stream are ignored. The clip is decoded from the whole downloaded body and
        /// named after the url's file name.
        /// </summary>
        public AudioClip GetAudioClip(bool threeD, bool stream) { return AudioClip.FromOgg(Path.GetFileNameWithoutExtension(url), bytes); }
        public void Dispose() { }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method = "GET";
        HttpResponseMessage response;

        public static UnityWebRequest GetAssetBundle(string uri) { return new UnityWebRequest { url = uri }; }

        public AsyncOperation Send()
        {
            var op = new AsyncOperation();
            Task task = Task.Run(async () =>
            {
                try
                {
                    response = await WWW.client.SendAsync(new HttpRequestMessage(new HttpMethod(method), url));
                }
                catch (Exception e)
                {
                    Debug.LogError(e.Message);
                }
                op.isDone = true;
            });
            lock (WWW.inFlight) WWW.inFlight.Add(task);
            return op;
        }

        public string GetResponseHeader(string name)
        {
            if (response == null) return null;
            if (response.Content.Headers.TryGetValues(name, out var values) || response.Headers.TryGetValues(name, out values)) return values.First();
            return null;
        }

        public void Dispose() { response?.Dispose(); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public Scene(string name) { this.name = name; }
        public string name { get; private set; }
    }

    /// <summary>A load happens at the end of the frame: every object not kept is destroyed, then sceneLoaded is raised.</summary>
    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return new Scene(World.activeScene); }
        public static void LoadScene(string sceneName) { World.pendingScene = sceneName; }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            World.sceneOperations.Add(op);
            LoadScene(sceneName);
            return op;
        }
        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        /// <summary>
        /// Both overloads only write the event to the log and always return Ok. Unity sends the
        /// event to its analytics service.
        /// </summary>
        public static AnalyticsResult CustomEvent(string customEventName)
        {
            Debug.Log("Analytics: " + customEventName);
            return AnalyticsResult.Ok;
        }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics: " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}

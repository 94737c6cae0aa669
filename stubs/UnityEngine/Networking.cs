// Stand-in of the Unity engine's web requests: file:// reads the file, http:// goes through
// HttpClient; the request runs in the background and a coroutine waits for it.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
        public static string GetContent(UnityWebRequest www) => www.downloadHandler.text;
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(1, 1);
                return data != null && tex.LoadImage(data) ? tex : null;
            }
        }
        public static Texture2D GetContent(UnityWebRequest www) => ((DownloadHandlerTexture)www.downloadHandler).texture;
    }

    /// <summary>
    /// The host runs frames far faster than real time, so the first frame that asks waits for the
    /// request's end (the client's timeout bounds it): a run sees the answer on the next frame.
    /// </summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone { get { task.Wait(); return true; } }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url { get; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Task.Run(Fetch) };

        async Task Fetch()
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    downloadHandler.data = File.ReadAllBytes(url.Substring("file://".Length));
                    return;
                }
                using HttpResponseMessage response = await client.GetAsync(url);
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception ex)
            {
                isNetworkError = true;
                error = ex is IOException || ex is UnauthorizedAccessException ? "Cannot open file: " + ex.Message : ex.Message;
            }
        }

        public void Dispose() { }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }
}

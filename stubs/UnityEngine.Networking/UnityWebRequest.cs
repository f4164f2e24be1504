// Stands in for the Unity engine's web requests (UnityEngine.Networking): file:// URLs are read from disk when
// the request completes on the next frame; any other URL ends in an error (no network here).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        internal override void Complete()
        {
            webRequest.Finish();
            base.Complete();
        }
    }

    public class UnityWebRequest : IDisposable
    {
        public static UnityWebRequest Get(string _url) => new UnityWebRequest { url = _url };

        public string url { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { webRequest = this };

        internal void Finish()
        {
            try
            {
                if (!url.StartsWith("file://")) throw new IOException("no network: " + url);
                downloadHandler.data = File.ReadAllBytes(url.Substring("file://".Length));
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            isDone = true;
        }

        public void Dispose()
        {
        }
    }
}

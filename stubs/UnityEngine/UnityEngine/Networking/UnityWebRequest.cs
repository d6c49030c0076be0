// Stand-in for UnityEngine.Networking.UnityWebRequest: a GET of a file: URL or a local path reads that file of this machine
// at once; there is no network here, so any other request, or a file this machine lacks, ends at once in a network error.
// Left empty: Dispose (no connection is held: nothing reaches the network).
using System;
using System.IO;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private UnityWebRequestAsyncOperation m_Operation;
        private string m_Uri;

        private UnityWebRequest()
        {
            downloadHandler = new DownloadHandler();
        }

        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; private set; }

        public bool isNetworkError
        {
            get { return m_Operation != null && downloadHandler.data == null; }
        }

        // No server answers, so there is never an HTTP status to be an error.
        public bool isHttpError
        {
            get { return false; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { m_Uri = uri };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest();
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation == null)
            {
                m_Operation = new UnityWebRequestAsyncOperation();
                Uri uri;
                string path = Uri.TryCreate(m_Uri, UriKind.Absolute, out uri) ? (uri.IsFile ? uri.LocalPath : null) : m_Uri;
                if (path != null && File.Exists(path))
                {
                    downloadHandler.data = File.ReadAllBytes(path);
                }
                m_Operation.Complete();
            }
            return m_Operation;
        }

        public void Dispose()
        {
        }
    }
}

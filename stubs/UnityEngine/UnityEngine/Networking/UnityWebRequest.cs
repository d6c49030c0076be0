// Stand-in for UnityEngine.Networking.UnityWebRequest: there is no network here, so a sent request ends at once in a network error.
// Left empty: Dispose (no connection is held: nothing reaches the network).
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private UnityWebRequestAsyncOperation m_Operation;

        private UnityWebRequest()
        {
            downloadHandler = new DownloadHandler();
        }

        public int timeout { get; set; }

        public DownloadHandler downloadHandler { get; private set; }

        public bool isNetworkError
        {
            get { return m_Operation != null; }
        }

        // No server answers, so there is never an HTTP status to be an error.
        public bool isHttpError
        {
            get { return false; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest();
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
                m_Operation.Complete();
            }
            return m_Operation;
        }

        public void Dispose()
        {
        }
    }
}

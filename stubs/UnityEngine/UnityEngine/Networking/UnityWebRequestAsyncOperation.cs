// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation: the running send of a UnityWebRequest.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation()
        {
        }
    }
}

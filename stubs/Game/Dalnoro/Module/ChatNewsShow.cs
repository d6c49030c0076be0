// Stand-in for the client's ChatNewsShow: a UI part that keeps what it is given; drawing does nothing.
using UnityEngine;

namespace Dalnoro.Module
{
    public class ChatNewsShow : MonoBehaviour
    {
        public int length;

        public void RefreshUI()
        {
        }

        public void OnMessageClick(GameObject go)
        {
        }

        public void ParseMessageLabel()
        {
        }
    }
}

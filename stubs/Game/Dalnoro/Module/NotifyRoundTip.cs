// Stand-in for the client's red-dot widget: which notify type and id it shows.
using UnityEngine;

namespace Dalnoro.Module
{
    public class NotifyRoundTip : MonoBehaviour
    {
        public int type;
        public object id;
        public object data;

        // The widget is shown for what it is given (a notify info, or an array of a key and one).
        public void Init(object data)
        {
            this.data = data;
        }
    }
}

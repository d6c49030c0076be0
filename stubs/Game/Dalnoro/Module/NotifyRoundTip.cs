// Stand-in for the client's red-dot widget: which notify type and id it shows.
using UnityEngine;

namespace Dalnoro.Module
{
    public class NotifyRoundTip : MonoBehaviour
    {
        public int type;
        public object id;
    }
}

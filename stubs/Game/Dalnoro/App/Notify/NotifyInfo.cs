// Stand-in for the client's notify registration: which notify type shows a red dot on which object, and where.
using UnityEngine;

namespace Dalnoro.App.Notify
{
    public class NotifyInfo
    {
        public int type;
        public object id;
        public GameObject attachObject;
        public int offsetX;
        public int offsetY;
        public int addOrder;
    }
}

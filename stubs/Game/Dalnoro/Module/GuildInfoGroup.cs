// Stand-in for the client's GuildInfoGroup: a UI part; its parts are filled on Awake; drawing does nothing.
using Dalnoro.App.Notify;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildInfoGroup : MonoBehaviour
    {
        private GameObject _memberButton;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        // Shows the red dot of the notify type on the object, as the client's notify widget does.
        private void AddRedPoint(GameObject go, int type, int x, int y)
        {
            NotifyInfo.Show("NotifyRoundTip", type + name, go, type, x, y);
        }
    }
}

// Stand-in for the client's GuildInfoGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Its member button opens the guild's member screen, GuildMainPanel (whose applicants tab bears the same red dot, 180), and
// its management button (_manageButton, the stand-in's own name: src names none) opens it with true, its management view.
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildInfoGroup : MonoBehaviour
    {
        private GameObject _memberButton;
        private GameObject _manageButton;

        public void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(_memberButton).onClick += go => UIManager.ShowModule("GuildMainPanel");
            UIEventListener.Get(_manageButton).onClick += go => UIManager.ShowModule("GuildMainPanel", true);
        }

        // Shows the red dot of the notify type on the object, as the client's notify widget does.
        private void AddRedPoint(GameObject go, int type, int x, int y)
        {
            NotifyInfo.Show("NotifyRoundTip", type + name, go, type, x, y);
        }
    }
}

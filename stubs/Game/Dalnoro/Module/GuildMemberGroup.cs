// Stand-in for the client's GuildMemberGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Left empty: OnDisable (Unity message).
using Dalnoro.App.Guild;
using Dalnoro.App.Notify;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class GuildMemberGroup : MonoBehaviour
    {
        private TabBar _tabContainer;

        public void Awake()
        {
            ViewParts.Fill(this);
            _tabContainer.Initialize();
        }

        public void OnDisable()
        {
        }

        // The guild's member count changed: the member list is asked for again.
        private void OnGuildUserCountChanged(int num)
        {
            GuildManager.RequestGuildUserList();
        }

        // Shows the red dot widget of the notify type on the target.
        private void ShowRedNotify(GameObject target, int type, string typeName, int posX, int posY)
        {
            NotifyInfo.Show(typeName, type + name, target, type, posX, posY);
        }
    }
}

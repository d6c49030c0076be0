// Stand-in for the client's GuildMemberGroup: a UI part; its parts are filled on Awake; drawing does nothing.
// Its tab container has two tabs, the members' and the applicants'; the applicants' tab asks for the applicants
// (GuildApplyHandler.RequestApplyList). While shown it hears the guild's member count changed.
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
            _tabContainer.transform.GetChild(1);
            _tabContainer.OnSelectChanged += OnTabSelect;
            _tabContainer.Initialize();
        }

        // The second tab lists the players asking to join.
        private void OnTabSelect(int index)
        {
            if (index == 1)
            {
                GuildManager.applyHandler.RequestApplyList();
            }
        }

        public void OnEnable()
        {
            GuildManager.OnGuildUserCountChanged += OnGuildUserCountChanged;
        }

        public void OnDisable()
        {
            GuildManager.OnGuildUserCountChanged -= OnGuildUserCountChanged;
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

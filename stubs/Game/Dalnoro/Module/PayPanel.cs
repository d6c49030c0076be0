// Stand-in for the client's PayPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Init shows the player's own VIP level; LoadVipInfo writes the player's VIP experience into its label.
// Left empty: LoadVipReward, OnSeletLeftTab (drawing the reward icons and the chosen page; src's patches read only
// prefab parts and _showLevel after them); LoadMonthCardInfo (src's patch replaces it whole); OnEnable, OnDisable (the
// client's own event wiring; src reads nothing they set).
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PayPanel : BasePanel
    {
        private ListCache<CommonIcon> _vipLevelRewards;
        private GameObject _payPanel;
        private byte _showLevel;
        private GameObject _vipLevelRewardBtn;
        private GameObject _vipPanel;
        private GameObject _showLevelRightBtn;
        private TabBar _LeftTabBar;
        private UILabel _vipExpDes0Label;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _showLevel = UserManager.vipLevel;
        }

        public void LoadMonthCardInfo()
        {
        }

        public void LoadVipInfo()
        {
            _vipExpDes0Label.text = UserManager.vipExp + "EXP";
        }

        public void LoadVipReward()
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnSeletLeftTab(int index)
        {
        }
    }
}

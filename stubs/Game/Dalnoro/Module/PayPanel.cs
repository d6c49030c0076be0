// Stand-in for the client's PayPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Init shows the player's own VIP level and its rewards; LoadVipInfo writes the player's VIP experience into its label.
// While enabled, a left tab chosen shows its page (OnSeletLeftTab); the month card tab (1) loads the month cards.
// Left empty: LoadVipReward, OnSeletLeftTab's drawing (the reward icons and the chosen page; src's patches read only
// prefab parts and _showLevel after them); LoadMonthCardInfo (src's patch replaces it whole).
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
            LoadVipReward();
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
            _LeftTabBar.OnSelectChanged -= OnSeletLeftTab;
        }

        public void OnEnable()
        {
            _LeftTabBar.OnSelectChanged += OnSeletLeftTab;
        }

        public void OnSeletLeftTab(int index)
        {
            if (index == 1)
            {
                LoadMonthCardInfo();
            }
        }
    }
}

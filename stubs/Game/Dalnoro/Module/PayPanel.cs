// Stand-in for the client's PayPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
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
        }

        public void LoadMonthCardInfo()
        {
        }

        public void LoadVipInfo()
        {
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

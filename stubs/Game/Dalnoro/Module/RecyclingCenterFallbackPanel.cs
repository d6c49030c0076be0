// Stand-in for the client's RecyclingCenterFallbackPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class RecyclingCenterFallbackPanel : BasePanel
    {
        private HeroInfo _heroInfo;
        private Dictionary<uint, long> resetResourceResult;
        private List<HeroRenewalInfo> renewalInfoList;
        private long _heroCount;
        private GameObject _emptyContent;
        private GameObject _renewalResult;
        private CommonIcon _heroIcon;
        private CommonIcon _costIcon;
        private UILabel _costLabel;

        private void Awake()
        {
            ViewParts.Fill(this);
        }

        public void Init(HeroInfo heroInfo)
        {
        }

        public void OnRenewalButton(GameObject go)
        {
        }

        public void RefreshItemList()
        {
        }

        public virtual void Renewal()
        {
        }

        public void SetItemListInfo()
        {
        }

        private void SetDefinitionInfo(object arg0)
        {
        }

        private int GetMin(HeroRankUpDefinition arg0)
        {
            return default;
        }
    }
}

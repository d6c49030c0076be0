// Stand-in for the client's RecyclingCenterFallbackPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// SetDefinitionInfo adds a rank-up row's hero costs to the list shown (and the heroes' count); GetMin is how many cost
// entries the row has in all its columns.
// Left empty: Init, OnRenewalButton, Renewal, SetItemListInfo (src's patches replace them whole); RefreshItemList
// (drawing the cost list src's patch has made).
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

        // Opened as a module with the hero to take back.
        public override void Init(object obj = null, bool isResume = false)
        {
            Init(obj as HeroInfo);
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
            HeroRankUpDefinition def = (HeroRankUpDefinition)arg0;
            int costCount = GetMin(def);
            for (int i = 0; i < costCount; i++)
            {
                HeroRenewalInfo info = renewalInfoList.Find(p => p.rank == def.heroRanks[i] && p.camp == def.heroCamps[i] && p.heroId == def.heroIds[i]);
                if (info == null)
                {
                    info = new HeroRenewalInfo();
                    info.rank = def.heroRanks[i];
                    info.camp = def.heroCamps[i];
                    info.heroId = def.heroIds[i];
                    renewalInfoList.Add(info);
                }
                info.num += def.costs[i];
                if (def.heroIds[i] != 0)
                {
                    _heroCount += def.costs[i];
                }
            }
        }

        private int GetMin(HeroRankUpDefinition arg0)
        {
            return System.Math.Min(System.Math.Min(arg0.heroIds.Length, arg0.heroCamps.Length), System.Math.Min(arg0.heroRanks.Length, arg0.costs.Length));
        }
    }
}

/*
 * Reports 1 when at least one ever-activated hero has a claimable intro award. Hero award
 * requests, activations and removals each call DispatchNotify so GetCount is re-evaluated against
 * current hero state.
 */
using Qingame;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.Defined;
using Dalnoro.Utils;

namespace Dalnoro.App.Notify
{
    class HeroIntroNotifyHandler : BaseNotifyHandle
    {
        public HeroIntroNotifyHandler(int type) : base(type, 0)
        {
        }

        public override void Init()
        {
            HotfixEventUtil.AddEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
            HeroManager.OnActivateEvent += OnActivateEvent;
            HeroManager.OnHeroRemoveEvent += OnHeroRemoveEvent;
        }


        public override void Destroy()
        {
            HotfixEventUtil.RemoveEventListener("HeroReqAwardEvent", HeroReqAwardEvent);
            HeroManager.OnActivateEvent -= OnActivateEvent;
            HeroManager.OnHeroRemoveEvent -= OnHeroRemoveEvent;
        }

        void HeroReqAwardEvent(object o)
        {
            DispatchNotify();
        }

        private void OnActivateEvent(HeroInfo info, bool isReset)
        {
            DispatchNotify();
        }

        private void OnHeroRemoveEvent(List<HeroInfo> removeList)
        {
            DispatchNotify();
        }

        public override int GetCount()
        {
            // Keyed by unitId, so heroes that share a unit collapse to one entry; with duplicates,
            // the last one in heroStateList wins.
            Dictionary<uint, HeroInfo> dic = new Dictionary<uint, HeroInfo>();
            List<HeroInfo> heroes = HeroManager.heroStateList;

            for (int i = 0; i < heroes.Count; i++)
            {
                HeroInfo item = heroes[i];
                if (item.isEverActived)
                {
                    dic[item.unitId] = item;
                }
            }

            if (dic.Count > 0)
            {
                foreach (var item in dic)
                {
                    var info = item.Value;
                    if (info != null)
                    {
                        // A hero qualifies when its definition has a non-zero awardId that
                        // AwardManager does not report as at its client limit, and HeroManager
                        // confirms the definition's id and rank were ever active. The first match
                        // returns 1.
                        if (info.definition.awardId != 0 && !Award.AwardManager.IsToLimitClient(info.definition.awardId))
                        {
                            if (HeroManager.IsEverActive(info.definition.id, info.definition.rank))
                            {
                                return 1;
                            }
                        }
                    }
                }
            }

            return 0;
        }
    }
}

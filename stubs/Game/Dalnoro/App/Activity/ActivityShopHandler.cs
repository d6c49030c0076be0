// Stand-in for the client's activity handler ActivityShopHandler: kept to what the hot-fix uses.
// The client's notify type for it appears nowhere in src: the stand-in gives it 19006. (src's ActivityShopFreeNotifyHandler, 10097,
// counts shops, but src itself hands it only the shops of its luxury goody-bag panels, through GetLocalHotfixNotifyType.)
// Left empty: InitJson (src shows no JSON keys for the shop); JoinActivity (no src job reads what it does: a buy goes through the
// award request); OnActivityPush (a push's step and JSON are already read by the manager); AddGetAward (the claim is kept in the
// activity's own record by the manager); Initialize (nothing to make before the server's data); OnlyRefresh (src shows no keys of
// the public info for it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Qingame.Sproto;

namespace Dalnoro.App.Activity
{
    public class ActivityShopHandler : BaseActivityHandler
    {
        public override void Reset()
        {
            InitHeroSelect();
        }

        public override void InitJson(ActivityInfo info, string json)
        {
        }

        public override bool InitGotJson(ActivityInfo info, string gotJson)
        {
            return true;
        }

        public override void JoinActivity(SpRpcResult sp, ActivityInfo info, uint subId, int? param, int? param2, List<uint> joinResultList, int paramResult1, bool flag, object inside)
        {
        }

        public override void OnActivityPush(ActivityInfo info, SpRpcResult obj)
        {
        }

        public override void AddGetAward(ActivityInfo info, uint subId, string param1 = null)
        {
        }

        public override int GetNotifyType(ActivityDefinition info)
        {
            return 19006;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
            _selectDict.Clear();
            _optionList.Clear();
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        // The heroes the player may still pick, and the ones picked for each hero-cost slot.
        private readonly List<HeroInfo> _optionList = new List<HeroInfo>();
        private readonly Dictionary<int, List<HeroInfo>> _selectDict = new Dictionary<int, List<HeroInfo>>();

        // A slot's earlier heroes go back to the choice; the new ones are kept for the slot (none: the slot is emptied).
        public virtual void SetHeroBack(int index, List<Dalnoro.App.Property.HeroInfo> hList)
        {
            List<HeroInfo> old;
            if (_selectDict.TryGetValue(index, out old))
            {
                _optionList.AddRange(old);
            }
            if (hList == null)
            {
                _selectDict.Remove(index);
                return;
            }
            _selectDict[index] = new List<HeroInfo>(hList);
            foreach (HeroInfo hero in hList)
            {
                _optionList.Remove(hero);
            }
        }

        // Every hero-cost slot of the row must hold its number of heroes; their uids go with the request as a JSON array.
        public bool HeroCost(ActivityShopDefinition p1, out string p2)
        {
            p2 = string.Empty;
            if (p1.heroNums == null || p1.heroNums.Length == 0)
            {
                return true;
            }
            System.Collections.ArrayList uids = new System.Collections.ArrayList();
            for (int i = 0; i < p1.heroNums.Length; i++)
            {
                List<HeroInfo> heroes;
                if (!_selectDict.TryGetValue(i, out heroes) || heroes.Count < p1.heroNums[i])
                {
                    Dalnoro.App.UI.UIManager.ShowFloatTips(LangDefined.GetText("请添加消耗的英雄!"));
                    return false;
                }
                foreach (HeroInfo hero in heroes)
                {
                    uids.Add(hero.uid);
                }
            }
            p2 = Qingame.Utils.JsonUtil.jsonEncode(uids);
            return true;
        }

        public void InitHeroSelect()
        {
            _selectDict.Clear();
            _optionList.Clear();
            _optionList.AddRange(HeroManager.GetList());
        }
    }
}

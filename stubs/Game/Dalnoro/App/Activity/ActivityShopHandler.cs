// Stand-in for the client's activity handler ActivityShopHandler: kept to what the hot-fix uses.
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
            return 0;
        }

        public override void Initialize(ActivityInfo activityInfo)
        {
        }

        public override void OnLoginOut()
        {
        }

        public override void OnlyRefresh(SpObject spobj, ActivityInfo info)
        {
        }

        public virtual void SetHeroBack(int index, List<Dalnoro.App.Property.HeroInfo> hList)
        {
        }

        public bool HeroCost(ActivityShopDefinition p1, out string p2)
        {
            p2 = default;
            return false;
        }

        public void InitHeroSelect()
        {
        }
    }
}

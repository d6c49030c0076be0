// Stand-in for the client's class PurchaseGoodsQuestProcess: counts purchases in the shop types its quest names (para2).
using System;
using System.Collections.Generic;
using Dalnoro.App.Shop;

namespace Dalnoro.App.Quest
{
    public class PurchaseGoodsQuestProcess : BaseQuestProcess
    {
        // The shop types that count, as text.
        private List<string> list;

        public override void Init(QuestInfo info)
        {
            base.Init(info);
            list = new List<string>(info.processParam.para2.ToStringArray());
            ShopManager.OnBuyComplete += OnBuyComplete;
        }

        public override void Destroy()
        {
            ShopManager.OnBuyComplete -= OnBuyComplete;
            base.Destroy();
        }

        public virtual void OnBuyComplete(ShopInfo info, int times)
        {
            if (list.Contains(info.type.ToString()))
            {
                SetProcessComplete(Info.CurrentStep + times);
            }
        }
    }
}

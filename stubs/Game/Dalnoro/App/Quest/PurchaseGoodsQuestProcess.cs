// Stand-in for the client's class PurchaseGoodsQuestProcess: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Shop;

namespace Dalnoro.App.Quest
{
    public class PurchaseGoodsQuestProcess : BaseQuestProcess
    {
        public virtual void OnBuyComplete(ShopInfo info, int times)
        {
        }

        public QuestInfo Info;

        public void SetProcessComplete(object p1)
        {
        }
    }
}

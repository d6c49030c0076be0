/*
 * Advances a purchase quest by the number of items bought when the shop type is accepted. The
 * accepted types come from the process's private string list and are matched against
 * info.type.ToString(), under the same team rule as the other quest processes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App.FriendTeam;
using Dalnoro.App.Quest;
using Dalnoro.App.Shop;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(PurchaseGoodsQuestProcess))]
    class HotPurchaseGoodsQuestProcess
    {

        [ReplaceFunction]
        static void OnBuyComplete(PurchaseGoodsQuestProcess source,ShopInfo info, int times)

        {
            List<string> mList = ClassPrivateTool.GetPrivateField(source, "list", null) as List<string>;
            // A missing or empty list, or a null shop info, means no progress.
            if (mList != null && mList.Count > 0 && info != null && mList.Contains(info.type.ToString()))
            {
                bool isTeamQuest = FriendTeamQuestManager.IsTeamQuest(source.Info);
                bool hasTeam = FriendTeamManager.HasTeam();

                if ((isTeamQuest && hasTeam) || !isTeamQuest)
                {
                    source.SetProcessComplete(source.Info.CurrentStep + times);
                }
            }
        }
    }
}

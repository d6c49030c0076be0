/*
 * Row for the second scroll-list layout: it redraws a day entry's description, day label and lock
 * state, then calls the inherited RefreshAward and RefreshBuyButton.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.Channel;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityDayGiftPileItemNew2 : ActivityDayGiftPileItemNew
    {
        public override void RefreshUI()
        {
            // Skips the redraw when no definition is bound or the row is inactive in the
            // hierarchy.
            if (def != null && gameObject.activeInHierarchy)
            {
                ActivityDailyGiftPileData data = HotfixActivityManager.activityDailyGiftPileHandler.GetDailyGiftData(def.id);
                desLabel1.text = def.des;

                dayLabel.text = string.Format(LangDefined.GetText("第{0}天"), def.realDay);

                bool unlock = data.IsAllowGetBuy2(def);
                // The lock overlay is shown whenever IsAllowGetBuy2 rejects this definition.
                lockTr.gameObject.SetActive(!unlock);
                RefreshAward();
                RefreshBuyButton();
            }
        }
    }
}

/*
 * Replaces two EnergyExchangeItem methods. A successful exchange refreshes the item only when the
 * exchange type matches the item's own type, by calling the private SetBtnState. SetBtnState is
 * itself replaced: it runs __Hotfix_SetBtnState and then updates the NumLabel child with the
 * remaining purchases from AwardManager.
 */
using Dalnoro.Module;
using wxb;
using Dalnoro.App.UI;
using Dalnoro.App.Award;
using Dalnoro.Defined;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(EnergyExchangeItem))]
	class HotEnergyExchangeItem
	{
		private static wxb.Hotfix __Hotfix_OnExchangeSuccess;
		private static wxb.Hotfix __Hotfix_SetBtnState;

		[ReplaceFunction]
		private static void OnExchangeSuccess(EnergyExchangeItem item, App.EnergyExchange.EnergyExchangeType type)
		{
            if (type == item.Info.type)
            {
                item.CallPrivateMethod("SetBtnState");
            }
		}

		[ReplaceFunction]
		private static void SetBtnState(EnergyExchangeItem item)
		{
			__Hotfix_SetBtnState.Invoke(item);
            int limit = AwardManager.GetAwardLimit(item.Info.id);
            int num = AwardManager.GetTimes(item.Info.id);
            var trans = item.transform.Find("NumLabel");
            if(trans != null)
            {
                // A limit of 0 or 1 hides the counter.
                if (limit <= 1)
                {
                    trans.gameObject.SetActive(false);
                }
                else
                {
                    // Capping num at limit keeps the remaining count from going negative: a limit
                    // of 5 with 7 uses shows 0/5.
                    if (num > limit) num = limit;
                    trans.gameObject.SetActive(true);
                    trans.GetComponent<UILabel>().text = string.Format(LangDefined.GetText("限购:{0}/{1}"), limit - num, limit);
                }
            }
        }
    }
}

/*
 * Adjusts a battle record row after the wrapped RefreshUI. It hides the fight-back button and
 * attaches a hotfix extension to the player head icon. Hero path defence records also show a grade
 * description. Last, it adds the opponent's title and honor badges from ids stored by
 * HotArenaRecordInfo.ParseExtend.
 */
using UnityEngine;
using wxb;
using Dalnoro.App.Arena;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.Module;
using Qingame;
using Dalnoro.App.Net;
using Qingame.Sproto;
using Dalnoro.App.UI;
using Dalnoro.App.Util;

namespace Dalnoro.Hotfix
{
	[AutoInitAndRelease]
	[ReplaceType(typeof(ArenaRecordItem))]
	class HotArenaRecordItem
	{
		static wxb.Hotfix __Hotfix_RefreshUI;

		[ReplaceFunction]
		static void RefreshUI(ArenaRecordItem item)
		{
			__Hotfix_RefreshUI.Invoke(item);
			(item.GetPrivateField("_fightBackBtn") as GameObject).SetActive(false);
            var playerHeadIcon = item.GetPrivateField("_playerHeadIcon") as PlayerHeadIcon;
            HotfixItem comp = playerHeadIcon.transform.GetComponent<HotfixItem>();
            // HotfixItem and UIDragScrollView are added together, and only when HotfixItem is
            // missing, so a reused row never gets a second drag component.
            if (comp == null)
            {
                comp = playerHeadIcon.transform.AddComponent<HotfixItem>();
                playerHeadIcon.transform.AddComponent<UIDragScrollView>();
            }
            if (comp.panel == null)
            {
                // The extension is created once per head icon and reused, while Init still runs on
                // every refresh with the current record.
                comp.InitWithHotfixName(typeof(ArenaRecordItemExtend).Name);
            }
            ArenaRecordItemExtend panel = comp.panel as ArenaRecordItemExtend;
            if (panel != null)
            {
                panel.Init(item.Info);
                // isTrigger is set only when the extension is an ArenaRecordItemExtend.
                playerHeadIcon.isTrigger = true;
            }

			if (item.Info.fightWayType == FightWayType.HeroPathDefence)
			{
				item.transform.Find("Score").gameObject.SetActive(true);
				// The description comes from the season prize entry for the record's grade; with
				// no entry, the label keeps its previous text.
				var def = ArenaSeasonPrizeDefined.GetInstance().GetArenaDefByGrade(item.Info.grade);
				if (def != null)
				{
					item.transform.Find("Score/Num").GetComponent<UILabel>().text = def.discribe;
				}
			}
			else
			{
				item.transform.Find("Score").gameObject.SetActive(false);
			}

			//titleId
			string titleId;
			item.Info.passHotData.TryGetValue("TitleId", out titleId);
			UIUtil.AddTitle(item.transform.Find("TitleShowExtend"), titleId.ToUInt32(), false, 2, 1);
			string honorId;
			item.Info.passHotData.TryGetValue("HonorId", out honorId);
			item.transform.Find("HonorShowExtend").AddHonor(honorId.ToUInt32(), false, 2, 1);
		}
	}
}

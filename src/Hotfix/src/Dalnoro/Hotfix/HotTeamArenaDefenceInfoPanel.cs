/*
 * Replaces two TeamArenaDefenceInfoPanel methods, each running the held method first and then
 * adding steps. GetFriendFightHeroInfoSuccess fills in the fight power label from the received
 * info, and moves each hero icon into its numbered HeroN slot. UpdateUI adds title and honor
 * displays from passHotData, taken from the team info or, when there is none, from the user info.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.App.Cache;
using Dalnoro.App.Arena;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.App.Net;
using Dalnoro.App.Util;
using wxb;

namespace Hotfix.src.Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(TeamArenaDefenceInfoPanel))]
    internal class HotTeamArenaDefenceInfoPanel
    {
        private static wxb.Hotfix __Hotfix_GetFriendFightHeroInfoSuccess;
        private static wxb.Hotfix __Hotfix_UpdateUI;

        [ReplaceFunction]
        private static void GetFriendFightHeroInfoSuccess(TeamArenaDefenceInfoPanel source, ArenaDefenceInfo info)
        {
            __Hotfix_GetFriendFightHeroInfoSuccess.Invoke(source, info);
            // The label is overwritten only when the ids match and the shown team's power is 0, so
            // a non-zero value already shown is kept and info for another user is ignored.
            if (source._teamInfo != null && info != null && info.userId == source._teamInfo.userId)
            {
                if (source._teamInfo.fightPower == 0)
                {
                    source._fightLabel.text = info.fightPower.ToString();
                }
            }

            var listIcons = source._fightHeroItemList.GetList();
            for (int i = 0; i < listIcons.Count; i++)
            {
                if (listIcons[i] != null)
                {
                    // Icon i goes under child "Hero"+i, so the third icon lands in Hero2. If that
                    // child is missing, Find returns null and the icon is unparented.
                    var fightHeroObj = source._fightHeroContainer.transform.Find("Hero" + i.ToString());
                    listIcons[i].transform.parent = fightHeroObj;
                    listIcons[i].transform.localPosition = Vector3.zero;
                }
            }
        }

        [ReplaceFunction]
        public static void UpdateUI(TeamArenaDefenceInfoPanel source)
        {
            __Hotfix_UpdateUI.Invoke(source);
            if (source._teamInfo != null)
            {
                string titleId;
                // The TryGetValue result is ignored, so a missing key passes null to ToUInt32; the
                // same holds for HonorId below.
                source._teamInfo.passHotData.TryGetValue("TitleId", out titleId);
                UIUtil.AddTitle(source.transform.Find("TitleShowExtend"), titleId.ToUInt32(), isShowWindow: false, rankIndex: (byte)2);
                string honorId;
                source._teamInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(source.transform.Find("HonorShowExtend"), honorId.ToUInt32());
            }
            else if (source._userInfo != null)
            {
                string titleId;
                source._userInfo.passHotData.TryGetValue("TitleId", out titleId);
                UIUtil.AddTitle(source.transform.Find("TitleShowExtend"), titleId.ToUInt32(), isShowWindow: false, rankIndex: (byte)2);
                string honorId;
                source._userInfo.passHotData.TryGetValue("HonorId", out honorId);
                HotfixUIUtil.AddHonor(source.transform.Find("HonorShowExtend"), honorId.ToUInt32());
            }
        }
    }
}

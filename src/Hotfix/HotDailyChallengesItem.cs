using Dalnoro.Module;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Cache;
using Dalnoro.Mount;
using System;
using Dalnoro.Utils;
using Dalnoro.App.DailyChallenge;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using wxb;
using Dalnoro.App.Duplicate;
using System.Linq;
using Dalnoro.App;
using Dalnoro.App.Utils;
using Dalnoro.App.Award;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DailyChallengesItem))]
    [AutoInitAndRelease]
    class HotDailyChallengesItem
    {
        /// <summary>
        /// This returns true only when attempts remain. Otherwise it may open the purchase panel or
        /// a tip and returns false, so the caller does not proceed.
        /// </summary>
        [ReplaceFunction]
        public static bool ShowRemind(DailyChallengesItem item)
        {
            DailyChallengeDefinition def = DailyChallengeDefined.GetInstance().GetDefinition(item.Info.sectionId);
            if (def != null)
            {
                int quantity = 0;
                if (SubscribeManager.GetDailyChallengesLeftTime(item.Info.sectionId, out quantity) > 0)
                {
                    return true;
                }

                bool istoLimitClient = AwardManager.IsToLimitClient(def.awardId);
                // Buying is offered only when the client-side limit is not reached and a limit of
                // some kind is configured.
                if (!istoLimitClient && AwardManager.GetAwardLimit(def.awardId) != 0)
                {
                    AwardExchangeInfo info = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(def.awardId));
                    info.get = new AwardInfoDefinition();
                    info.title = LangDefined.GetText("购买次数");
                    if (info.def != null)
                    {
                        bool hasLimit = false;
                        AwardManager.GetAwardIsLimit(info.def, ref hasLimit);
                        if (hasLimit)
                        {
                            // The remaining purchases are the limit minus the times used. For
                            // example, a limit of 5 with 2 used gives 3.
                            int limit = AwardManager.GetAwardLimit(def.awardId) - AwardManager.GetTimes(def.awardId);
                            info.limit = limit;
                        }
                        else
                        {
                            // A null limit tells the panel that purchases are unlimited.
                            info.limit = null;
                        }

                        UIManager.ShowModule("AwardExchangePanel", info);
                    }
                }
                else
                {
                    // At full VIP level there is no upgrade path, so the tip leaves out the VIP
                    // hint.
                    if (VIPDefined.GetInstance().IsFullLevel(UserManager.vipLevel))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("当天可购买次数已达上限"));
                    }
                    else
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("当天可购买次数已用完，可提升{0}增加购买次数"), FuncFixedName.Vip));
                    }
                }
            }

            return false;
        }

        [ReplaceFunction]
        static void SetAwardInfo(DailyChallengesItem source)
        {
            DailyChallengeItemInfo info = source.Info;
            ListCache<CommonIcon> _iconList = ClassPrivateTool.GetPrivateField(source, "_iconList") as ListCache<CommonIcon>;
            UIGrid _grid = ClassPrivateTool.GetPrivateField(source, "_grid") as UIGrid;
            UIScrollView _scrollView = ClassPrivateTool.GetPrivateField(source, "_scrollView") as UIScrollView;

            if(info.definition.awards != null && info.definition.awards.Count > 0)
            {
                float[] ratios = null;
                // Ratios line up with awards by index. For example, "0.5,0.25" labels the first
                // two awards 50% and 25%.
                if(info.definition.passHotData.TryGetValue("ratio", out string ratioStr))
                {
                    ratios = ratioStr.ToFloatArray(',');
                }

                for (int i = 0; i < info.definition.awards.Count; i++)
                {
                    AwardInfoDefinition def = info.definition.awards[i];
                    CommonIcon icon;
                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(icon);
                    }
                    // This runs on every refresh, so a reused icon gets the component only once.
                    if (icon.GetComponent<TwoDragScrollView>() == null)
                        icon.AddComponent<TwoDragScrollView>();
                    icon.SetSize(60, 60);

                    UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject, TipsTriggerType.MANUAL,2);

                    // A missing or zero ratio leaves the count label as UpdateIconShow set it.
                    if (ratios != null && ratios.Length > i && ratios[i] != 0)
                    {
                        icon.numLabel = string.Format(LangDefined.GetText("概率{0}%"), (ratios[i] * 100).ToString("0"));
                    }
                }

                // Icons beyond the award count are hidden, not destroyed, so they can be reused
                // later.
                for (int i = info.definition.awards.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
                ((UICellContainer)_grid).Reposition();
                _scrollView.ResetPosition();
            }
        }
    }
}

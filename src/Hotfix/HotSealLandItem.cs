/*
 * Adjusts SealLandItem for advanced seal levels, whose ids run past HotProjectDefined.sealLandMax,
 * and reworks its sweep and fight buttons. RefreshUI relabels advanced levels and sets the side
 * toggle. Both buttons compute the remaining uses as purchased award times plus the base allowance
 * minus uses so far. With uses left, they open the sweep or fight setup panel, binding the item's
 * private callbacks by reflection. With none left, ShowRemind offers a purchase or reports the
 * daily cap.
 */
using Dalnoro.App.UI;
using Dalnoro.App.SealLand;
using UnityEngine;
using Qingame.Sproto;
using Dalnoro.Module;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.App.Award;
using Dalnoro.App.Fight;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(SealLandItem))]
    class HotSealLandItem
    {
        [ReplaceFunction]
        public static void Awake(SealLandItem source)
        {
            source.Awake();
            var scroll = ((UIScrollView)ClassPrivateTool.GetPrivateField(source, "_scrollView")).GetComponent<UIPanel>();

            UIUtil.UpdatePanelOrder(scroll, 1);
        }

        /// <summary>
        /// 讨伐 ui变动
        /// </summary>
        /// <param name="source"></param>
        [ReplaceFunction]
        public static void RefreshUI(SealLandItem source)
        {
            source.RefreshUI();

            //***********高级封印关卡操作***********************
            if (source.Info.definition.id > HotProjectDefined.sealLandMax)
            {
                (ClassPrivateTool.GetPrivateField(source, "_fiffLabel") as UILabel).text =
                                            (source.Info.definition.id- HotProjectDefined.sealLandMax).ToString();
            }
            else if (source.Info.definition.id == HotProjectDefined.sealLandMax)
            {
                // The label counts from sealLandMax: with sealLandMax 30, id 32 shows "2". Id 30
                // shows "0" only once maxLevel has reached 30, and otherwise keeps the text set by
                // the original RefreshUI.
                if (source.Info.sealLandInfo.maxLevel >= HotProjectDefined.sealLandMax)
                {
                    (ClassPrivateTool.GetPrivateField(source, "_fiffLabel") as UILabel).text =
                                          (source.Info.definition.id - HotProjectDefined.sealLandMax).ToString();
                }
            }

            // The toggle is optional; it is selected only for advanced ids.
            Transform _leftButton = source.transform.Find("Tween/ToggleBg");
            if(_leftButton !=null)
                _leftButton.GetComponent<ToggleButton>().selected = source.Info.definition.id> HotProjectDefined.sealLandMax;

        }

        [ReplaceFunction]
        static void OnMopUpBtnClick(SealLandItem iten, GameObject go)
        {
            // For example, 2 bought sweeps, a maxSweep of 5 and 6 already used give 2 + 5 - 6 = 1,
            // so the panel opens with maxTimes 1.
            int supTimes = AwardManager.GetTimes(SealLandManager.SweepAwardId) + SealLandManager.maxSweep - SealLandManager.sweepTimes;
            if (supTimes > 0)
            {
                SweepSetInfo _sweepSet = ClassPrivateTool.GetPrivateField(iten, "_sweepSet") as SweepSetInfo;
                if (_sweepSet == null)
                {
                    _sweepSet = new SweepSetInfo();
                    // Builds an Action<int, object> bound to this item's private OnSweepBack
                    // method.
                    System.Action<int, object> OnSweepBack = ClassPrivateTool.GetDelegate(typeof(System.Action<int, object>), "OnSweepBack", iten.GetType(), iten) as System.Action<int, object>;
                    _sweepSet.OnSweepBack += OnSweepBack;
                }
                
                _sweepSet.costId = (uint)CostItemDefined.Value.SweepTimes;
                _sweepSet.des = LangDefined.GetText("请输入扫荡次数");
                _sweepSet.maxTimes = supTimes;
                UIManager.ShowModule("SweepSetPanel", _sweepSet);
            }
            else
            {
                ShowRemind(SealLandManager.SweepAwardId, (uint)CostItemDefined.Value.SweepTimes);
            }
        }

        [ReplaceFunction]
        static void OnFightBtnClick(SealLandItem item, GameObject go)
        {
            // Same remaining-uses formula, with sealLandFightTimes as the base allowance.
            if (AwardManager.GetTimes(SealLandManager.FightAwardId) + ProjectDefined.GetInstance().sealLandFightTimes - SealLandManager.fightTimes > 0)
            {

                FightParam fightParam = new FightParam();
                fightParam.fightWayType = (int)SealLandManager.GetFightWayTypeCamp(item.Info.sealLandInfo.camp);
                fightParam.showEnemy = true;
                fightParam.goLabelDes = LangDefined.GetText("战斗");
                // The fight settings call back into the item's private EnterFight and
                // OnFilterHeroList through delegates built by reflection.
                System.Action<FightParam> goCallBack = ClassPrivateTool.GetDelegate(typeof(System.Action<FightParam>), "EnterFight", item.GetType(), item) as System.Action<FightParam>;
                fightParam.goCallBack = goCallBack;
                System.Func<HeroInfo, bool> onFilterHeroList = ClassPrivateTool.GetDelegate(typeof(System.Func<HeroInfo, bool>), "OnFilterHeroList", item.GetType(), item) as System.Func<HeroInfo, bool>;
                fightParam.OnFilterHeroList = onFilterHeroList;
                fightParam.isSaveMode = false;

                //保存当前关卡的定义，在设置弹出页面显示_des。
                HotFightManager.voidChallengeDef = item.Info.definition;

                UIManager.ShowModule("FightSettingPanel2", fightParam);
            }
            else
            {
                ShowRemind(SealLandManager.FightAwardId, (uint)CostItemDefined.Value.AttackTimes);
            }
        }

        /// <summary>
        /// When the client limit is not reached, it builds an exchange offer for one unit of itemId
        /// and opens AwardExchangePanel only if the award definition exists. Otherwise it shows the
        /// daily-cap tip. Both paths return false.
        /// </summary>
        static bool ShowRemind(uint awardId, uint itemId)
        {
            bool isClient = AwardManager.IsToLimitClient(awardId);
            if (!isClient)
            {
                var info = AwardExchangeInfo.GetAwardExchangeInfo(AwardDefined.GetInstance().GetAwardDefinition(awardId));
                info.get = new AwardInfoDefinition();
                info.get.id = itemId;
                info.get.count = 1;
                info.get.type = (byte)AwardType.Item;

                info.title = LangDefined.GetText("购买次数");
                if (info.def != null)
                {
                    bool isLimit = false;
                    // With a limit of 5 and 3 already bought, the offer shows 2 remaining.
                    int limit = AwardManager.GetAwardIsLimit(info.def, ref isLimit);
                    if (isLimit)
                    {
                        info.limit = limit - AwardManager.GetTimes(awardId);
                    }
                    UIManager.ShowModule("AwardExchangePanel", info);
                }

                return false;
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("当天可购买次数已达上限"), 1);
                return false;
            }
        }
        [ReplaceFunction]
        public static void SetAwardInfo(SealLandPanel source,bool isPass)
        {
            // The icon list is read before the original SetAwardInfo runs, so _iconList must be
            // present.
            ListCache<CommonIcon> _iconList = ClassPrivateTool.GetPrivateField(source, "_iconList") as ListCache<CommonIcon>;
            for (var i = 0; i < _iconList.Count; i++)
            {
                CommonIcon icon = _iconList[i];
            }
            source.SetAwardInfo(isPass);
        }
    }
}

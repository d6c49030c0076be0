/*
 * Shows one hero-trial level node: its name, a description with a level-limit note, a completion
 * flag, a greyed or active fight button, the boss model and the remaining enemy HP. Init must run
 * after Awake because it writes to the widgets Awake looks up, and it reads progress from
 * HeroLegendManager.GetSelectData for the node with the matching dupId. OnEnable and OnDisable
 * pair the preview and fight button handlers, and preview opens the first-clear drops.
 * OnClickFightCallBack counts usable heroes in the saved lineup, then either opens lineup setup,
 * asks for confirmation or sends the fight request straight away.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Item;
using Dalnoro.App.Misc;
using Dalnoro.App.Prefs;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroLegendLevelDetialItem : IGameHotFixItemInterface //英雄试炼小项
    {
        public UIModelView model;
        public Transform completeFlag;
        public UIPanel beforeModelPanel; //挑战panel

        GameObject _curFlagGo;
        UILabel _nameLabel;
        GameObject _awardPerviewBtn;
        UILabel _desLabel;
        GameObject _fightBtn;
        /// <summary>
        /// Init sets _def, and the click handlers and the save path all read it, so it stays null
        /// until Init has run.
        /// </summary>
        public HeroLegendLevelNodeDefintion _def = null;
        public UIProgressBar hpbar;
        public UILabel hpLabel;

        /// <summary>
        /// Looks up the current-node flag and the BeforePanel widgets by child path; Awake calls it
        /// before its own lookups.
        /// </summary>
        void GenAwake()
        {
            _curFlagGo = transform.Find("_curFlagGo").gameObject;
                _nameLabel = transform.Find("BeforePanel/_nameLabel").GetComponent<UILabel>();
                _awardPerviewBtn = transform.Find("BeforePanel/_awardPerviewBtn").gameObject;
                _desLabel = transform.Find("BeforePanel/_desLabel").GetComponent<UILabel>();
                _fightBtn = transform.Find("BeforePanel/_fightBtn").gameObject;
        }

        public override void Awake()
        {
            GenAwake();
            {

                beforeModelPanel = transform.Find("BeforePanel").GetComponent<UIPanel>();
                UIUtil.UpdatePanelOrder(beforeModelPanel, 1);
                completeFlag = transform.Find("BeforePanel/finshState");
                model = transform.Find("model").AddComponent<UIModelView>();
                hpbar = transform.Find("BeforePanel/HpBar").GetComponent<UIProgressBar>();
                hpLabel = transform.Find("BeforePanel/HpBar/perLabel").GetComponent<UILabel>();
            }
        }

        public void Init(HeroLegendLevelNodeDefintion def)
        {
            // The current-node flag is hidden on every Init, and nothing in this class turns it
            // back on.
            _curFlagGo.gameObject.SetActive(false);
            _def = def;
            _nameLabel.text = _def.dupName;
            _desLabel.text = _def.dupDes;

            // The level-limit note is added only when the limit is positive. The format text goes
            // through LangDefined.GetText before {0} is filled with the limit.
            if (_def.limit > 0)
                _desLabel.text += string.Format(LangDefined.GetText("\n({0}级及以上英雄可挑战)"), _def.limit);

            completeFlag.gameObject.SetActive(false);
            // nodeData is null when the selected trial has no progress entry for this dupId, and
            // the later steps treat that as not passed with full enemy HP.
            HeroLegendNode nodeData = HeroLegendManager.GetSelectData().LevelDatas.Find(p => p.dupId == def.dupId);
            // Completed nodes pass an empty animation name to the model, and the others pass
            // "idle".
            string idle = "";

            // A node counts as completed if it was passed or if the trial's current difficulty is
            // already above the node's difficulty. For example, curDiffcut 3 marks every
            // difficulty-2 node complete even without a pass record.
            bool isCompleted = (nodeData != null && nodeData.isPass) || (HeroLegendManager.GetSelectData().curDiffcut > def.difficulty);
            if (isCompleted)
            {
                completeFlag.gameObject.SetActive(true);
                idle = string.Empty;
            }
            else
                idle = "idle";

            // showTips is false so the check stays silent while the item is only being drawn.
            var isCan = CanFightLevel(_def, false);
            _fightBtn.GetComponent<UIWidget>().SetGray(!isCan);

            //自动化创建模型
            var sLevelDef = DuplicateDefined.GetInstance().GetLevelDefinition(def.sectionId, def.levelId);
            // The boss comes from the duplicate level definition; if no boss is found, the model
            // is left as it was.
            var mDefinition = VirtualDreamLandDoorGroup.GetBoss(sLevelDef);
            if (mDefinition != null)
            {
                model.InitNew(mDefinition.unitId, mDefinition.rank, 70, null, null, idle);

                // Only a real pass greys the model. A node completed only through a higher
                // curDiffcut keeps its colour, although it still shows the flag and 0% HP.
                if (nodeData != null && nodeData.isPass)
                {
                    model.isSetGray = true;
                }
                else
                    model.isSetGray = false;
            }

            if (isCompleted)
            {
                hpLabel.text = "0%";
                hpbar.value = 0;
            }
            else
            {
                // With no enemy HP data the enemies count as untouched, so the bar shows 100%.
                if (nodeData == null || nodeData.heroPathPVEEnenmyInfo == null || nodeData.heroPathPVEEnenmyInfo.Count == 0)
                {
                    hpLabel.text = "100%";
                    hpbar.value = 1;
                }
                else
                {
                    // hpMaxSum sums hpMax and hpSum sums hp across all enemies, so the bar shows
                    // the group total.
                    Int64 hpMaxSum = 0;
                    Int64 hpSum = 0;
                    for (int i = 0; i < nodeData.heroPathPVEEnenmyInfo.Count; i++)
                    {
                        hpMaxSum += nodeData.heroPathPVEEnenmyInfo[i].hpMax;
                        hpSum += nodeData.heroPathPVEEnenmyInfo[i].hp;
                    }
                    // Mathf.Max takes floats here, so the percentage is a float and a zero
                    // hpMaxSum divides by 1 instead of 0. For example, hp 300+200 out of hpMax
                    // 1000+1000 gives 500*100/2000 = 25.0, shown as "25.0%" with the bar at 0.25.
                    var hpPercent = hpSum * 100 / Mathf.Max(1, hpMaxSum);
                    hpLabel.text = hpPercent.ToString("#0.0") + "%";
                    hpbar.value = hpPercent / 100;
                }
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Matches the subscriptions in OnEnable so that handlers do not pile up across enable
            // cycles.
            UIEventListener.Get(_awardPerviewBtn).onClick -= OnClickPreview;
            UIEventListener.Get(_fightBtn).onClick -= OnClickFight;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_awardPerviewBtn).onClick += OnClickPreview;
            UIEventListener.Get(_fightBtn).onClick += OnClickFight;
        }
        public override void Start()
        {
        }

        private void OnClickFight(GameObject go)
        {
        }

        private void OnClickFightCallBack()
        {
            // Uses the saved hero-trial lineup, and each slot's uid is resolved to a hero before
            // it is counted.
            FightSettingInfo info = HotFightSettingHandler.HeroLegendSetting.info;
            int fightHeroCount = 0;
            for (int j = 0; j < info.list.Count; j++)
            {
                FightPositionInfo fightPositionInfo = info.list[j];
                HeroInfo infoByUid = HeroManager.GetInfoByUid(fightPositionInfo.uid);
                if (infoByUid != null)
                {
                    // A slot counts only if the hero passes CheckInFetter and may fight this node,
                    // and either has no HP record for the cycle chosen by IsCurCycle or has
                    // hpRatio above 0.
                    if (HotHeroManager.CheckInFetter(infoByUid))
                    {
                        bool canFight = HeroLegendManager.IsHeroCanFightIn(infoByUid, _def);
                        bool isCur = HeroLegendManager.IsCurCycle(_def.id);
                        HeroPathHeroInfo hpInfo = HeroLegendManager.GetHeroInfo(fightPositionInfo.uid, isCur);
                        if (canFight)
                        {
                            if (hpInfo == null || hpInfo.hpRatio > 0)
                            {
                                fightHeroCount++;
                            }
                        }
                    }
                }
            }
            // The skip flag for fight way 202 is read once and passed with every fight request
            // below.
            bool skip = PrefsManager.GetFightFuncSkip(202);
            // Six or more usable heroes go straight to the request at the end, and fewer take one
            // of the branches below.
            if (fightHeroCount < 6)
            {
                // An empty lineup opens FightSettingPanel2 in save mode for this node instead of
                // fighting, with the node definition passed under the "HeroLegend" key of
                // emptyHotObject.
                if (fightHeroCount == 0)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("请先设置阵容"), 1f);
                    FightParam fightParam = new FightParam();
                    fightParam.fightWayType = 202;
                    fightParam.showEnemy = false;
                    fightParam.goCallBack = new Action<FightParam>(OnSaveCallBack);
                    fightParam.isSaveMode = true;
                    fightParam.levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(_def.sectionId,_def.levelId);
                    if(fightParam.levelDefinition != null)
                    {
                        SectionDefinition sectionDefinition = DuplicateDefined.GetInstance().GetSectionDefinition(fightParam.levelDefinition.sectionId);
                        // The scene uses the section's bgPreview when the level definition exists,
                        // and a random fight scene otherwise.
                        fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDefinition.bgPreview);
                    }
                    else
                    {
                        fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                    }
                    if (fightParam.emptyHotObject == null)
                    {
                        fightParam.emptyHotObject = new Dictionary<string, object>();
                    }
                    fightParam.emptyHotObject["HeroLegend"] = _def;
                    UIManager.ShowModule("FightSettingPanel2", fightParam);
                    return;
                }
                else
                {
                    // The confirmation appears only when some eligible heroes are left out and the
                    // no-alert time for HeroLegendFight is not today; otherwise the request goes
                    // through directly.
                    if (fightHeroCount < HeroLegendManager.GetAllCanFightHero(_def).Count &&
                        !TimeManager.IsInTodayTimeLocal(PrefsManager.GetNoAlertTime((byte)NoAlertType.HeroLegendFight, (UInt32)0)))
                    {
                        string tips = LangDefined.GetText("队伍中存在尚未出战的英雄，是否确认战斗");
                        // extraData holds the opt-out label together with the same NoAlertType key
                        // and 0 that the check above reads. Confirming does the same two steps as
                        // the direct path: it sends the fight request and hides the opponent
                        // panel.
                        var alert = new AlertInfo
                        {
                            title = LangDefined.GetText("提示"),
                            extraData = new object[] { LangDefined.GetText("今日不再提示"), (byte)NoAlertType.HeroLegendFight, 0u, true },
                            message = tips,
                            OnConfirm = p =>
                            {
                                HeroLegendManager.ReqFightNode(_def.dupId, skip);
                                UIManager.HideModule(HotfixUIModuleName.HeroPathPVEOpponentPanel, animation : true);
                            },
                        };
                        UIManager.ShowAlert("CanSetStateAlertPanel", alert);
                        return;
                    }

                }
            }
            //出征
            HeroLegendManager.ReqFightNode(_def.dupId, skip);
            UIManager.HideModule(HotfixUIModuleName.HeroPathPVEOpponentPanel, animation: true);

        }

        /// <summary>
        /// Builds the same save-mode FightParam as the empty-lineup branch and opens
        /// FightSettingPanel2 for this node.
        /// </summary>
        private void OnClickSaveCallback()
        {
            FightParam fightParam = new FightParam();
            fightParam.fightWayType = 202;
            fightParam.showEnemy = false;
            fightParam.goCallBack = new Action<FightParam>(OnSaveCallBack);
            fightParam.isSaveMode = true;
            fightParam.levelDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(_def.sectionId, _def.levelId);
            if (fightParam.levelDefinition != null)
            {
                SectionDefinition sectionDefinition = DuplicateDefined.GetInstance().GetSectionDefinition(fightParam.levelDefinition.sectionId);
                fightParam.sceneDef = SceneDefined.GetInstance().GetSceneFightDefinition(sectionDefinition.bgPreview);
            }
            else
            {
                fightParam.sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
            }
            if (fightParam.emptyHotObject == null)
            {
                fightParam.emptyHotObject = new Dictionary<string, object>();
            }
            fightParam.emptyHotObject["HeroLegend"] = _def;
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        private void OnSaveCallBack(FightParam obj)
        {
        }

        /// <summary>
        /// Passes the node and the tip flag unchanged to HeroLegendManager; the parameter shadows
        /// the field with the same name.
        /// </summary>
        private bool CanFightLevel(HeroLegendLevelNodeDefintion _def, bool showTips)
        {
            return HeroLegendManager.CanFightLevel(_def, showTips);
        }

        private void OnClickPreview(GameObject go)
        {
            // Nothing opens when the level definition is missing. With no firstDrops, the panel
            // opens with empty item arrays.
            var levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(_def.sectionId, _def.levelId);
            if (levelDef != null)
            {
                List<DropDefinition> allDropList = new List<DropDefinition>();
                if (levelDef.firstDrops != null)
                {
                    for (int i = 0; i < levelDef.firstDrops.Length; i++)
                    {
                        // Each first-drop id can expand to several drop definitions, and all of
                        // them are merged into one list.
                        allDropList.AddRange(DropDefined.GetInstance().GetDropDefinitionList(levelDef.firstDrops[i]));
                    }
                }
                var itemInfo = new ShowAwardParm();
                // itemId and itemNum stay parallel: entry m of each describes the same drop.
                List<uint> itemId = new List<uint>();
                List<long> itemNum = new List<long>();
                for (int m = 0; m < allDropList.Count; m++)
                {
                    DropDefinition dropDefition = allDropList[m];
                    itemId.Add(dropDefition.GetDropDefinitionSpecificData().itemId);
                    itemNum.Add(dropDefition.GetDropDefinitionSpecificData().number);
                }
                itemInfo.itemId = itemId.ToArray();
                itemInfo.itemNum = itemNum.ToArray();
                itemInfo.title = LangDefined.GetText("奖励预览");
                itemInfo.des = "";
                UIManager.ShowModule(HotfixUIModuleName.MonsterIntrudeNormalAwardPanel, itemInfo);
            }
        }



    }
}

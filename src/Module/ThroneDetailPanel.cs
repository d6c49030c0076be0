/*
 * Shows one throne's detail panel for a throne type passed into Init as a boxed uint: the holder's
 * name, head, title and honor, their formations, protection or rest timers, and a challenge
 * button. Awake binds the child widgets, and Init stores the type and calls RefreshUI, which reads
 * the throne's data from ThroneNewManager.curHandler. When the holder's info or mirror formations
 * are not cached, it sends requests whose answers arrive through OnUserInfoResult and
 * OnRequestFormationMirror. Those handlers, the button clicks and the timer callback are
 * subscribed in OnEnable and removed in OnDisable. After a fight attempt, ReqInit reloads the data
 * and OnInitBack redraws the panel.
 */
using System;
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ThroneDetailPanel : IGameHotFixPanelInterface
    {
        public override void Awake()
        {
            this.maskClickClose = false;
            this.nameLabel = base.transform.Find("Top/NameLabel").GetComponent<UILabel>();

            this.titileEx =  this.transform.Find("Top/TitleShowExtend");
            this.honor = this.transform.Find("Top/honor");
            this.fightLogBtn = this.transform.Find("_logBtn").gameObject;
            this.headIcon = AssetManager.AddUIComponent<PlayerHeadIcon>(this.transform.Find("Top/Icon"));

           
            // formats holds the same three components as format1 to format3, so the index loops
            // and the direct field writes in OnRequestFormationMirror change the same slots.
            this.formats = new ThroneFormatItem[3];
            this.format1 = HotfixUIUtil.AddHotfixItemComponent<ThroneFormatItem>(base.transform.Find("Bottom/Scroll View/Grid/Item0"));
            this.format2 = HotfixUIUtil.AddHotfixItemComponent<ThroneFormatItem>(base.transform.Find("Bottom/Scroll View/Grid/Item1"));
            this.format3 = HotfixUIUtil.AddHotfixItemComponent<ThroneFormatItem>(base.transform.Find("Bottom/Scroll View/Grid/Item2"));
            this.formats[0] = this.format1;
            this.formats[1] = this.format2;
            this.formats[2] = this.format3;
            this._restTimeLabel = this.transform.Find("_restTimeLabel").GetComponent<UILabel>();
            this._historyBtn = this.transform.Find("_historyBtn").gameObject;
            this._fightBtn = this.transform.Find("_Btn").gameObject;
            this.powerLimitLabel = this.transform.Find("fightPowerLabel").GetComponent<UILabel>();
            this.protectTimeLabel = this.transform.Find("_protectTimeLabel").GetComponent<UILabel>();
   
            this.throneNameLabel = this.transform.Find("Top/throneNameLabel").GetComponent<UILabel>();
            // The selector's index is set from the throne type in RefreshUI, so each type gets its
            // own background.
            this.bgShow = this.transform.Find("BgShow").AddComponent<ItemSelector>();
            this.bgShow.Init("Bg", 1);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // powerLimit is reset here because RefreshUI calls RefreshTime before it reads the new
            // power limit. The first gray state is computed with false, and the real value is used
            // from the next RefreshTime call on.
            this.powerLimit = false;
            // obj must be a boxed uint. Unboxing null throws NullReferenceException, and a boxed
            // int or other type throws InvalidCastException.
            uint type = (uint)obj;
            this._type = type;

            this.RefreshUI(type, true);
        }


        private void RefreshUI(uint type, bool resureFight = false)
        {
            // Throne types start at 1, so type 1 selects background index 0.
            this.bgShow.SelectIndex = (int)this._type - 1;
            this.throneNameLabel.text = string.Format(LangDefined.GetText("{0}王座"), ThroneNewManager.curHandler.GetThroneName(this._type));
            ThroneData oldThroneData = ThroneNewManager.curHandler.GetData((int)type);
            this.RefreshTime();
            this.RefreshUserInfoUI(oldThroneData);
            // A formation count of exactly 3 uses the three-slot layout. Any other count falls
            // back to the single-slot layout.
            if (ThroneNewManager.curHandler.ShowFormationCount(this._type) == 3)
            {
                this.RefreshFormationUI3(oldThroneData);
            }
            else
            {
                this.RefreshFormationUI1(oldThroneData);
            }
            this.powerLimitLabel.text = ThroneNewManager.curHandler.GetFightDes((int)type);
            this.powerLimit = ThroneNewManager.curHandler.GetPowerLimit((int)type);
            // When the power limit applies, the description turns red and the method returns
            // before the default dark brown color is set.
            if (this.powerLimit)
            {
                this.powerLimitLabel.color = Color.red;
                return;
            }
            this.powerLimitLabel.color = new Color(0.32f, 0.17f, 0.05f);

        }

        /// <summary>
        /// Fills the three-slot layout. A robot holder shows the first wave of a level picked by
        /// the two robot ids. A player holder's slots are filled from the MirroTemp cache, matched
        /// by mirror id.
        /// </summary>
        private void RefreshFormationUI3(ThroneData throneData)
        {
            int index = 0;
            if (ProjectSetting.IsRobot(throneData.roleId))
            {
                for (int i = 0; i < 3; i++)
                {
                    this.formats[i].ShowAsUnknow();
                }
               // Slot 0 shows this wave only when it has a spawner list. Otherwise all three slots
               // stay unknown.
               WaveDefinition waveDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(ThroneNewManager.curHandler.Throne_robotId[0], ThroneNewManager.curHandler.Throne_robotId[1]).waveList[0];
                if (waveDefinition.spawnerList != null)
                {
                    this.formats[0].Show(waveDefinition);
                    return;  
                }
            }
            else
            {
                // has records whether any mirror was found in the cache. A single cache hit is
                // enough to skip the server request, so the other slots stay unknown.
                bool has = false;
                for (int j = index; j < 3; j++)
                {
                    this.formats[j].ShowAsUnknow();
                }
                uint[] array = throneData.mirrorId;
                // Each mirror's slot is its position in mirrorId. For example, ids [10,20,30] with
                // only 20 cached put 20 in slot 1 and leave slots 0 and 2 unknown.
                for (int k = 0; k < array.Length; k++)
                {
                    uint mirrorid = array[k];
                    FightMirrorInfo fightMirrorInfo = ThroneNewManager.curHandler.MirroTemp.Find((FightMirrorInfo p) => p.mirrorId == mirrorid);
                    // Slot 2 is never filled from the cache, which matches
                    // OnRequestFormationMirror showing the third slot as unknown.
                    if (fightMirrorInfo != null&&index != 2)
                    {
                        this.formats[index].Refresh(fightMirrorInfo);
                        has = true;
                    }
                    index++;
                }
                // On a full cache miss, every mirror id is requested at once. The answer is drawn
                // and cached by OnRequestFormationMirror.
                if (!has)
                {
                    List<uint> mirrorIds = new List<uint>();
                    mirrorIds.AddRange(throneData.mirrorId);
                    FightManager.formationHandler.RequestFormationMirror(mirrorIds);
                }
            }
        }

        /// <summary>
        /// Single-slot layout: only slot 0 is shown, and slots 1 and 2 are hidden in both branches.
        /// The robot branch hides them itself before returning early.
        /// </summary>
        private void RefreshFormationUI1(ThroneData throneData)
        {
            if (ProjectSetting.IsRobot(throneData.roleId))
            {
               WaveDefinition waveDefinition = DuplicateDefined.GetInstance().GetLevelDefinition(ThroneNewManager.curHandler.Throne_robotId[0], ThroneNewManager.curHandler.Throne_robotId[1]).waveList[0];
                this.formats[0].Show(waveDefinition);
                this.formats[1].Hide();
                this.formats[2].Hide();
                return;
            }
            else
            {
                // Only the first mirror id is looked up, so an empty mirrorId array throws here.
                uint mirrorId = throneData.mirrorId[0];
                FightMirrorInfo fightMirrorInfo = ThroneNewManager.curHandler.MirroTemp.Find((FightMirrorInfo p) => p.mirrorId == mirrorId);
                if (fightMirrorInfo != null)
                {
                    this.formats[0].Refresh(fightMirrorInfo);
                }
                else
                {
                    // On a cache miss, the whole mirrorId list is requested, not just the first
                    // id.
                    List<uint> mirrorIds = new List<uint>();
                    mirrorIds.AddRange(throneData.mirrorId);
                    FightManager.formationHandler.RequestFormationMirror(mirrorIds);
                }
            }
                this.formats[1].Hide();
                this.formats[2].Hide();
        }

        /// <summary>
        /// Fills the name, head icon, title and honor for the throne holder. It also stores the
        /// holder's UserInfo in curHandler.fightOtherInfo, so it is available to the rest of the
        /// handler.
        /// </summary>
        private void RefreshUserInfoUI(ThroneData throneData)
        {
            string tile, honorid;
            if (ProjectSetting.IsRobot(throneData.roleId))
            {
                UserInfo userInfo = OldThroneAdropter.GetRobotInfo(ThroneNewManager.curHandler);
                ThroneNewManager.curHandler.fightOtherInfo = userInfo;
                this.nameLabel.text = userInfo.nickName;
                // Robot holders get an empty level label, while player holders show their level.
                this.headIcon.levelLabel = "";
                this.headIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath, (byte)1);
                // TitleId and HonorId are read as strings from passHotData and converted to uint
                // before the title and honor are attached under titileEx and honor.
                userInfo.passHotData.TryGetValue("TitleId", out tile);
                
                UIUtil.AddTitle(this.titileEx, tile.ToUInt32(), false, 2,1);
                userInfo.passHotData.TryGetValue("HonorId", out honorid);
                UIUtil.AddHonor(this.honor, honorid.ToUInt32(), false, 2, 1);

            }
            else
            {
                UserInfo userInfo = UserManager.GetUserInfo(throneData.roleId);
                // fightOtherInfo is set before the null check, so it holds null while a player's
                // info is still unknown.
                ThroneNewManager.curHandler.fightOtherInfo = userInfo;
                if (userInfo != null)
                {
                    this.nameLabel.text = userInfo.nickName;
                    this.headIcon.Init(userInfo.headId, userInfo.headBorderId, userInfo.headPath, (byte)1);
                    this.headIcon.levelLabel = userInfo.level.ToString();
                    userInfo.passHotData.TryGetValue("TitleId", out tile);
                    UIUtil.AddTitle(this.titileEx, tile.ToUInt32(), false, 2,1);
                    userInfo.passHotData.TryGetValue("HonorId", out honorid);
                    UIUtil.AddHonor(this.honor, honorid.ToUInt32(), false, 2, 1);

                    return;
                }
                // When the player is not cached, their info is requested. OnUserInfoResult redraws
                // this section once the answer arrives.
                UserManager.RequestUserInfo(throneData.roleId, false);
            }
        }

        public override void OnClose(GameObject button = null)
        {

        }
        public override void Start()
        {

        }

        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Each subscription here is undone in OnDisable. A second += without the matching -= would
        /// call the handler twice per event.
        /// </summary>
        public override void OnEnable()
        {
            UserManager.OnUserInfoResult += this.OnUserInfoResult;
            ThroneNewManager.OnEnterFightBack += this.OnEnterFightBack;
            ThroneNewManager.OnEnterFightErro += this.OnEnterFightErro;
            ThroneNewManager.OnCurInitBack += this.OnInitBack;         
            FightManager.formationHandler.OnRequestFormationMirror += this.OnRequestFormationMirror;
            UIEventListener.Get(this.fightLogBtn).onClick += this.OnClickFightLogBtn;
            UIEventListener.Get(this._historyBtn).onClick += this.OnClickThroneHistoryBtn;
            UIEventListener.Get(this._fightBtn).onClick += this.OnClickFight;
            // RefreshTime is registered as a repeating timer callback, so the protection countdown
            // and the button state stay current while the panel is enabled.
            Tick.AddSecondsInvoke(this.RefreshTime);
        }

        private void OnUserInfoResult(UserInfo userInfo)
        {
            ThroneData throneData = ThroneNewManager.curHandler.GetData((int)this._type);
            // Results for any user other than the current holder are ignored, so only the answer
            // to this panel's own request redraws it.
            if (throneData.roleId == userInfo.userId)
            {
                this.RefreshUserInfoUI(throneData);
            }
        }

        public override void OnDisable()
        {
            UserManager.OnUserInfoResult -= this.OnUserInfoResult;
            ThroneNewManager.OnEnterFightBack -= this.OnEnterFightBack;
            ThroneNewManager.OnEnterFightErro -= this.OnEnterFightErro;
            ThroneNewManager.OnCurInitBack -= this.OnInitBack;
            FightManager.formationHandler.OnRequestFormationMirror -= this.OnRequestFormationMirror;
            UIEventListener.Get(this.fightLogBtn).onClick -= this.OnClickFightLogBtn;
            UIEventListener.Get(this._historyBtn).onClick -= this.OnClickThroneHistoryBtn;
            UIEventListener.Get(this._fightBtn).onClick -= this.OnClickFight;
            Tick.RemoveSecondsInvoke(this.RefreshTime);
        }

        private void OnInitBack()
        {
            // Runs after ReqInit's data arrives, which happens after a fight result or an entry
            // error. It rebuilds the whole panel for the same type.
            this.RefreshUI(this._type);
        }

        /// <summary>
        /// Chooses between rest-period and fight-period display, then sets the fight button's
        /// visibility, gray state and protection countdown. The elapsed time is counted from the
        /// holder's startTime to the server's current local time.
        /// </summary>
        private void RefreshTime()
        {
            ThroneData throneData = ThroneNewManager.curHandler.GetData((int)this._type);
            bool isSelf = throneData.roleId == UserManager.roleId;
            TimeSpan timeSpan = TimeManager.GetServerLocalDateTime() - TimeUtil.ToServerLocalDateTime(throneData.startTime);
            bool large = ThroneNewManager.SplitServerManager.IsRestTime();
            bool notFighting = ThroneNewManager.curHandler.GetState() != 3;
            bool isColding = OldThroneAdropter.IsColding(ThroneNewManager.curHandler);
            // During the rest period, the fight button, power description and protection label are
            // hidden, and only the rest text is shown.
            if (large)
            {
                this._restTimeLabel.gameObject.SetActive(true);
                this.protectTimeLabel.gameObject.SetActive(false);
                this._fightBtn.gameObject.SetActive(false);
                this.powerLimitLabel.gameObject.SetActive(false);
                this._restTimeLabel.text = ThroneNewManager.curHandler.GetRestTimeShow();
            }
            else
            {
                this._restTimeLabel.gameObject.SetActive(false);
                // The fight button is hidden when the panel shows the player's own throne.
                this._fightBtn.gameObject.SetActive(!isSelf);
                this.powerLimitLabel.gameObject.SetActive(true);
                // Protection applies only to non-robot holders while the elapsed seconds are below
                // Throne_protectTime.
                if (!ProjectSetting.IsRobot(throneData.roleId) && timeSpan.TotalSeconds < ThroneNewManager.curHandler.Throne_protectTime)
                {
                    this._fightBtn.GetComponent<UIWidget>().SetGray(true);
                    this.protectTimeLabel.gameObject.SetActive(true);
                    // Remaining seconds are protect time minus elapsed, truncated to whole
                    // seconds. For example, 3600 and 1000.7 give 3600 - 1000 = 2600.
                    string protectTime = TimeUtil.GetShortDesOffsetString((int)ThroneNewManager.curHandler.Throne_protectTime - (int)timeSpan.TotalSeconds);
                    this.protectTimeLabel.text = string.Format(LangDefined.GetText("保护期:{0}"), protectTime);
                }
                else
                {
                    // The button is grayed if any of the power limit, a state other than 3, or
                    // cooldown applies. OnClickFight checks the same conditions, so a grayed
                    // button still answers with a reason.
                    this._fightBtn.GetComponent<UIWidget>().SetGray(this.powerLimit | notFighting | isColding);
                    this.protectTimeLabel.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// When entering a fight fails, it shows a tip and closes the formation panel that matches
        /// this throne's layout and the fight detail panel. It then reloads the throne data, which
        /// comes back through OnInitBack.
        /// </summary>
        private void OnEnterFightErro(int obj)
        {
            UIManager.ShowFloatTips(LangDefined.GetText("王座信息发生变化"), 1f);
            if (ThroneNewManager.curHandler.ShowFormationCount(this._type) == 3)
            {
                UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel);
            }
            else
            {
                UIManager.HideModule("FightSettingPanel2");
            }
            UIManager.HideModule(HotfixUIModuleName.ThroneFightDetailPanel);
            ThroneNewManager.curHandler.ReqInit();
        }

        private void OnEnterFightBack(int obj, bool isWin)
        {
            // Only a win closes this panel and the six-throne detail panel. After a loss, this
            // panel stays open and is refreshed by the reload.
            if (isWin)
            {
                UIManager.HideModule(HotfixUIModuleName.ThroneDetailPanel);
                UIManager.HideModule(HotfixUIModuleName.SixThroneDetailPanel);
            }
            // Both formation panels are closed whichever layout was used, so either path of
            // OnClickFight is covered.
            UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel);
            UIManager.HideModule("FightSettingPanel2");
            UIManager.HideModule(HotfixUIModuleName.ThroneFightDetailPanel);
            ThroneNewManager.curHandler.ReqInit();
        }

        private void OnClickFightLogBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneFightRecordPanel, this._type);
        }

        private void OnClickThroneHistoryBtn(GameObject btn)
        {
            UIManager.ShowModule(HotfixUIModuleName.ThroneLogPanel, this._type);
        }

        /// <summary>
        /// Draws requested mirrors into slots 0 and 1 and adds each one to MirroTemp if its
        /// mirrorId is not there yet, so later refreshes find it without a request. Entries past
        /// the second are not drawn.
        /// </summary>
        private void OnRequestFormationMirror(List<FightMirrorInfo> infos)
        {
            if (infos.Count >= 1)
            {
                this.format1.Refresh(infos[0]);
                if (ThroneNewManager.curHandler.MirroTemp.FindIndex((FightMirrorInfo p) => p.mirrorId == infos[0].mirrorId) == -1)
                {
                    ThroneNewManager.curHandler.MirroTemp.Add(infos[0]);
                }
            }
            else
            {
                // An empty answer still refreshes slot 0, passing null.
                this.format1.Refresh(null);
            }
            if (infos.Count >= 2)
            {
                this.format2.Refresh(infos[1]);
                if (ThroneNewManager.curHandler.MirroTemp.FindIndex((FightMirrorInfo p) => p.mirrorId == infos[1].mirrorId) == -1)
                {
                    ThroneNewManager.curHandler.MirroTemp.Add(infos[1]);
                }
            }
            else if(ThroneNewManager.curHandler.ShowFormationCount(this._type)>1)
            {
                this.format2.Refresh(null);
            }
            if (ThroneNewManager.curHandler.ShowFormationCount(this._type) > 2)
            {
                this.format3.ShowAsUnknow();
            }
        }

        /// <summary>
        /// Runs the checks in order, and the first failing one shows a tip and stops. The player's
        /// own throne is ignored without a tip. If every check passes, a FightParam is built and
        /// the matching formation flow opens.
        /// </summary>
        private void OnClickFight(GameObject go)
        {
            ThroneData throneData = ThroneNewManager.curHandler.GetData((int)this._type);
            if (throneData.roleId == UserManager.roleId)
            {
                return;
            }
            if (ThroneNewManager.curHandler.GetState() != 3)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("现在是非战斗期"), 1f);
                return;
            }
            if (ThroneNewManager.curHandler.IsRestTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("现在是休赛期"), 1f);
                return;
            }
            if (OldThroneAdropter.IsColding(ThroneNewManager.curHandler))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("冷却中"), 1f);
                return;
            }
            if (!ProjectSetting.IsRobot(throneData.roleId))
            {
                TimeSpan timeSpan = TimeManager.GetServerLocalDateTime() - TimeUtil.ToServerLocalDateTime(throneData.startTime);
                if (timeSpan.TotalSeconds < ThroneNewManager.curHandler.Throne_protectTime)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("保护期,无法挑战"), 1f);
                    return;
                }
            }
            if (ThroneNewManager.curHandler.GetPowerLimit((int)this._type))
            {
                UIManager.ShowFloatTips(LangDefined.GetText("不满足挑战条件"), 1f);
                return;
            }
            FightParam fightParam = new FightParam();
            fightParam.goLabelDes = LangDefined.GetText("挑战");
            fightParam.showEnemy = false;
            fightParam.isSaveMode = false;
            // Three-throne handlers get a formation setting with fightable heroes sorted by the
            // fight comparer and the pet fight list. All other handlers use the six-throne flow.
            if (ThroneNewManager.curHandler is BaseThreeThroneNewHandler)
            {
                ThreeArenaFormationSetting threeArenaFormationSetting = new ThreeArenaFormationSetting();
                threeArenaFormationSetting.fightParam = fightParam;
                threeArenaFormationSetting.dataSource = ThroneNewManager.curThreeHandler.dataTemp;
                threeArenaFormationSetting.heroList = HotfixHeroManager.GetCanFightHeroList();
                threeArenaFormationSetting.heroSort = new Comparison<HeroInfo>(UnitSortUtil.HeroSort_Fight_Rank_Lv_Camp_Id_Uid);
                threeArenaFormationSetting.petList = PetNewManager.GetFightList();
                this.OnClickThreeThroneFight(threeArenaFormationSetting, fightParam);
            }
            else
            {
                this.OnClickSixThroneFight(fightParam);
            }
        }

        /// <summary>
        /// fightWayTypes is indexed by type minus 1, so type 1 uses entry 0. The hero list is
        /// filtered to the throne's camp, and confirming enters the fight through EnterTaiQinFight.
        /// </summary>
        private void OnClickSixThroneFight(FightParam fightParam)
        {
            fightParam.fightWayType = ThroneNewManager.curSixThroneHandler.fightWayTypes[(int)(this._type - 1u)];
            fightParam.OnFilterHeroList = new Func<HeroInfo, bool>(this.OnFilterHeroList);
            fightParam.goCallBack = new Action<FightParam>(this.EnterTaiQinFight);
            UIManager.ShowModule("FightSettingPanel2", fightParam);
        }

        private bool OnFilterHeroList(HeroInfo info)
        {
            // A hero qualifies only when its camp number equals the throne type.
            return info.definition.camp == this._type;
        }

        /// <summary>
        /// YuQing and ShangQing share one flow that differs only in its fight-way array, whose
        /// first entry becomes fightWayType. TaiQing opens FightSettingPanel2 with a single
        /// fight-way type. Any other type does nothing.
        /// </summary>
        private void OnClickThreeThroneFight(ThreeArenaFormationSetting threeArenaFormationSetting, FightParam fightParam)
        {
            if (this._type == ThroneNewManager.YuQing)
            {
                fightParam.fightWayType = ThroneNewManager.curThreeHandler.FightWayType_A_YuQin[0];
                // The closure reads fightParam.isSkipFight only when it is invoked, so a value
                // changed in the formation panel before saving is the one used.
                Action onSaveFormationBack = delegate ()
                {

                    OldThroneAdropter.ReqEnterFightOld(ThroneNewManager.curHandler, this._type, fightParam.isSkipFight);
                };
                // After the pet formation is saved, the pet panel closes and the formation panel
                // opens again with the same setting.
                Action onSavePetFormationBack = delegate ()
                {
                    UIManager.HideModule(HotfixUIModuleName.ThronePetFightSettingPanel);
                    UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                };
                Action onClickSave = delegate ()
                {
                    // fightParam is stored in FightManager.tempFightParam before the save request.
                    // The fight starts only when the save call invokes onSaveFormationBack.
                    FightManager.tempFightParam = fightParam;
                    ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_A_YuQin, onSaveFormationBack);
                };
                Action onClickPetSave = delegate ()
                {
                    ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_A_YuQin, onSavePetFormationBack);
                };
                threeArenaFormationSetting.onClickSave = onClickSave;
                threeArenaFormationSetting.onClickPetSave = onClickPetSave;
                UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                return;
            }
            if (this._type == ThroneNewManager.ShangQing)
            {
                // Same flow as the YuQing branch above, using the FightWayType_B_ShangQin array
                // instead.
                fightParam.fightWayType = ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin[0];
                Action onSaveFormationBack = delegate ()
                {
                    OldThroneAdropter.ReqEnterFightOld(ThroneNewManager.curHandler, this._type, fightParam.isSkipFight);
                };
                Action onSavePetFormationBack = delegate ()
                {
                    UIManager.HideModule(HotfixUIModuleName.ThronePetFightSettingPanel);
                    UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                };
                Action onClickSave = delegate ()
                {
                    FightManager.tempFightParam = fightParam;
                    ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin, onSaveFormationBack);
                };
                Action onClickPetSave = delegate ()
                {
                    ThroneNewManager.curThreeHandler.ReqSave3Formation(ThroneNewManager.curThreeHandler.FightWayType_B_ShangQin, onSavePetFormationBack);
                };
                threeArenaFormationSetting.onClickSave = onClickSave;
                threeArenaFormationSetting.onClickPetSave = onClickPetSave;
                UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                return;
            }
            if (this._type == ThroneNewManager.TaiQing)
            {
                // TaiQing has no hero filter, unlike the six-throne path, but ends in the same
                // EnterTaiQinFight callback.
                fightParam.fightWayType = ThroneNewManager.curThreeHandler.FightWayType_C_TaiQin;
                fightParam.goCallBack = new Action<FightParam>(this.EnterTaiQinFight);
                UIManager.ShowModule("FightSettingPanel2", fightParam);
            }
        }

            /// <summary>
            /// Serves as goCallBack for both the TaiQing and six-throne paths. It sends the enter
            /// request with the skip-fight choice made in the settings panel.
            /// </summary>
            public void EnterTaiQinFight(FightParam parm)
            {

                     OldThroneAdropter.ReqEnterFightOld(ThroneNewManager.curHandler, this._type, parm.isSkipFight);
            }
        private UILabel nameLabel;

        private PlayerHeadIcon headIcon;

        private Transform titileEx;

        private Transform honor;
        private GameObject fightLogBtn;

        /// <summary>
        /// Indexable view of format1 to format3, used by the refresh loops.
        /// </summary>
        private ThroneFormatItem[] formats;

        private ThroneFormatItem format1;

        private ThroneFormatItem format2;

        private ThroneFormatItem format3;

        private GameObject _historyBtn;

        private GameObject _fightBtn;

        private UILabel powerLimitLabel;

        private UILabel protectTimeLabel;

        private UILabel _restTimeLabel;

        private UILabel throneNameLabel;

        private ItemSelector bgShow;

        /// <summary>
        /// Throne type from Init. It serves as the data key, background index and fight-way index
        /// (both minus 1), the hero camp filter, and the argument for the record and log panels.
        /// </summary>
        private uint _type;

        /// <summary>
        /// Cached result of GetPowerLimit from RefreshUI. RefreshTime reads it to decide the
        /// button's gray state.
        /// </summary>
        private bool powerLimit;
    }
}

/*
 * Sign-up screen for two groups. Group 1 is a one-team mode with no power requirement; group 2 is
 * a three-team mode with a power limit. The panel sets the groups to campType 1 and 2 and
 * refreshes a countdown to the fight start every second while it is enabled. Each group reads
 * ImmortalArrayManager.data.joinState: 1 marks group 1 as signed up and 2 marks group 2, and a
 * group is masked while the other one is signed up. Sign-up, cancel and formation buttons send
 * requests to ImmortalArrayManager. The groups redraw when its OnReqSignUp or OnReqSaveFormation
 * events fire.
 */
using Lang = Dalnoro.Defined.LangDefined;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    public class ImmortalArraySignUpPanel : Hotfix.IGameHotFixPanelInterface
    {
        public ImmortalArraySignUpGroup signGroup1;
        public ImmortalArraySignUpGroup signGroup2;

        #region gen
          private UILabel _timeLabel;
          private GameObject _closeBtn;

        private void GenAwake()
        {
            _timeLabel = transform.Find("Bg/_timeLabel").GetComponent<UILabel>();
            _closeBtn = transform.Find("_closeBtn").gameObject;
        }
        #endregion

        public override void Awake()
        {
            maskClickClose = false;
            GenAwake();

            // Group1 gets campType 1 and Group2 gets campType 2 in Init.
            signGroup1 = App.Util.HotfixUIUtil.AddHotfixItemComponent<ImmortalArraySignUpGroup>(transform.Find("Bg/Group1"));
            signGroup2 = App.Util.HotfixUIUtil.AddHotfixItemComponent<ImmortalArraySignUpGroup>(transform.Find("Bg/Group2"));
        }

        /// <summary>
        /// Set in Init; while it is null, RefreshTime leaves the label alone.
        /// </summary>
        Defined.ImmortalArrayTimeDefintion timeDef;
        public override void Init(object obj = null, bool isResume = false)
        {
            signGroup1.Init(1);
            signGroup2.Init(2);
            timeDef = App.ImmortalArrayManager.GetTimeDef();
            if (timeDef == null)
            {
                // With no time definition, the ImmortalArrayAdPanel module is hidden. Init still
                // goes on, and the countdown stays unchanged.
                App.UI.UIManager.HideModule(typeof(ImmortalArrayAdPanel).Name, true);
            }
            RefreshTime();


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

        public override void OnEnable()
        {
            // RefreshTime is called once a second while enabled, and is removed again in
            // OnDisable.
            Tick.AddSecondsInvoke(RefreshTime);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        void RefreshTime()
        {
            System.DateTime now = App.TimeDate.TimeManager.GetServerLocalDateTime();
            if (timeDef != null)
            {
                // Seconds left until FightStartTime, clamped at 0 once start has passed. Example:
                // 3725.8 s left passes 3725 to Format, because the uint cast drops the fraction.
                var timeSpan = timeDef.FightStartTime - now;
                double totalSeconds = timeSpan.TotalSeconds;
                if (totalSeconds < 0)
                {
                    totalSeconds = 0;
                }
                _timeLabel.text = App.TimeDate.TimeUtil.Format((uint)totalSeconds);
            }
        }
    }

    public class ImmortalArraySignUpGroup : Hotfix.IGameHotFixItemInterface
    {
        /// <summary>
        /// Set by Init to 1 or 2. Any value other than 1 takes the three-team path in Init,
        /// RefreshUI and the sign-up checks.
        /// </summary>
        public int campType;

        #region gen
        public GameObject _mask;
        private UILabel _limitLabel;
        private GameObject _signUpBtn;
        private GameObject _signUpedBtn;
        private GameObject _setFormationBtn;
        private GameObject _cancelBtn;

        private void GenAwake()
        {
            _limitLabel = transform.Find("_limitLabel").GetComponent<UILabel>();
            _signUpBtn = transform.Find("_signUpBtn").gameObject;
            _signUpedBtn = transform.Find("_signUpedBtn").gameObject;
            _setFormationBtn = transform.Find("_setFormationBtn").gameObject;
            _cancelBtn = transform.Find("_cancelBtn").gameObject;
        }
        #endregion

        public override void Awake()
        {
            // The mask is looked up here rather than in GenAwake.
            _mask = transform.Find("_Mask").gameObject;
            GenAwake();
        }

        public void Init(int campType)
        {
            if (campType == 1)
            {
                _limitLabel.text = Lang.GetText("对战模式:1队\n");
                // The one-team group states no power requirement. The three-team group shows
                // immortalArray_FightPowerLimit.
                _limitLabel.text += string.Format(Lang.GetText("战力要求:{0}"), Lang.GetText("无"));
            }
            else
            {
                _limitLabel.text = Lang.GetText("对战模式:3队\n");
                _limitLabel.text += string.Format(Lang.GetText("战力要求:{0}"), HotProjectDefined.immortalArray_FightPowerLimit);
            }
            this.campType = campType;
            RefreshUI();
        }

        void RefreshUI()
        {
            // With no data yet, the buttons keep their current state.
            if (ImmortalArrayManager.data != null)
            {
                if (campType == 1)
                {
                    // Example: joinState 2 shows group 1 with the sign-up button and mask, and
                    // group 2 with the signed-up button and no mask. joinState 0 shows both groups
                    // unmasked with sign-up buttons.
                    if (ImmortalArrayManager.data.joinState == 1)
                    {
                        _signUpBtn.gameObject.SetActive(false);
                        _signUpedBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        _signUpBtn.gameObject.SetActive(true);
                        _signUpedBtn.gameObject.SetActive(false);
                    }

                    if (ImmortalArrayManager.data.joinState == 2)
                    {
                        _mask.gameObject.SetActive(true);
                    }
                    else
                    {
                        _mask.gameObject.SetActive(false);
                    }
                }
                else
                {
                    if (ImmortalArrayManager.data.joinState == 2)
                    {
                        _signUpBtn.gameObject.SetActive(false);
                        _signUpedBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        _signUpBtn.gameObject.SetActive(true);
                        _signUpedBtn.gameObject.SetActive(false);
                    }
                    if (ImmortalArrayManager.data.joinState == 1)
                    {
                        _mask.gameObject.SetActive(true);
                    }
                    else
                    {
                        _mask.gameObject.SetActive(false);
                    }
                }

                // The formation and cancel buttons appear only while this group shows as signed
                // up.
                _setFormationBtn.gameObject.SetActive(_signUpedBtn.gameObject.activeSelf);
                _cancelBtn.gameObject.SetActive(_signUpedBtn.gameObject.activeSelf);
            }
        }

        public override void Start()
        {

        }


        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_signUpBtn).onClick += OnClickSignUp;
            UIEventListener.Get(_setFormationBtn).onClick += OnClickSetFormationBtn;
            UIEventListener.Get(_cancelBtn).onClick += OnClickCancelSignUp;
            ImmortalArrayManager.OnReqSaveFormation += OnSaveFormation;
            ImmortalArrayManager.OnReqSignUp += OnSignUp;
        }

        void OnSaveFormation()
        {
            RefreshUI();
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_signUpBtn).onClick -= OnClickSignUp;
            UIEventListener.Get(_setFormationBtn).onClick -= OnClickSetFormationBtn;
            UIEventListener.Get(_cancelBtn).onClick -= OnClickCancelSignUp;
            ImmortalArrayManager.OnReqSaveFormation -= OnSaveFormation;
            ImmortalArrayManager.OnReqSignUp -= OnSignUp;
        }

        /// <summary>
        /// 报名
        /// </summary>
        /// <param name="go"></param>
        void OnClickSignUp(GameObject go)
        {
            // Sign-up works only when the player is in neither group; once signed up, switching
            // needs a cancel first.
            if (ImmortalArrayManager.data.joinState == 0)
            {
                //检查功能开启
                bool isOpen = App.User.LevelOpenVerify.IsOpen((Enums.FuncFixedId)FuncFixedIdDef.OpenFightWay_NotRepacle_203);
                if (!isOpen)
                {
                    return;
                }
                //如果是三路
                if (campType != 1)
                {
                    //检查战力
                    long power = App.Fight.FightManager.formationHandler.GetFightPower(54);
                    // Example: with a limit of 100000 and a fight-way 54 power of 99999, the tip
                    // is shown and no request is sent.
                    if (power < HotProjectDefined.immortalArray_FightPowerLimit)
                    {
                        App.UI.UIManager.ShowFloatTips(string.Format(Defined.LangDefined.GetText("需要战力{0}才能报名"), HotProjectDefined.immortalArray_FightPowerLimit));
                        return;
                    }
                }
                ImmortalArrayManager.ReqSignUp(campType);
                // Opens formation setting right away without waiting for the sign-up reply. That
                // method sends ReqSignUp(campType) again if data.joinStateTemp still differs from
                // campType.
                OnClickSetFormationBtn(null);
            }
        }

        /// <summary>
        /// 取消报名
        /// </summary>
        /// <param name="go"></param>
        private void OnClickCancelSignUp(GameObject go)
        {
            // Cancel is sent only when the current joinState belongs to this group. For a campType
            // other than 1 or 2, no check is made.
            if (campType == 1)
            {
                if (ImmortalArrayManager.data.joinState != 1)
                {
                    return;
                }
            }
            else if (campType == 2)
            {
                if (ImmortalArrayManager.data.joinState != 2)
                {
                    return;
                }
            }
            // Signing up with 0 is the cancel request.
            ImmortalArrayManager.ReqSignUp(0);
        }

        /// <summary>
        /// The reported value is not used; the UI is redrawn from data.joinState.
        /// </summary>
        private void OnSignUp(int obj)
        {
            RefreshUI();
        }

        /// <summary>
        /// 检测空阵容
        /// </summary>
        /// <param name="fightWays"></param>
        /// <param name="isShowTips"></param>
        /// <returns>有效return true</returns>
        public static bool CheckEmptyFomation(int[] fightWays, bool isShowTips)
        {
            // Returns false at the first fight-way that has no hero usable in a fight, and true
            // when each has at least one. An empty array returns true.
            foreach (var item in fightWays)
            {
                int heroCount = 0;
                App.Fight.FightSettingInfo data = App.Fight.FightManager.formationHandler.GetFormation(item);
                if (data != null && data.list != null)
                {
                    for (int i = 0; i < data.list.Count; i++)
                    {
                        // Counts only heroes that GetCanFightHeroByUid resolves. The loop stops at
                        // the first one, because one hero is enough.
                        App.Property.HeroInfo heroInfo = HotfixHeroManager.GetCanFightHeroByUid(data.list[i].uid);
                        if (heroInfo != null)
                        {
                            heroCount++;
                            break;
                        }
                    }
                }
                if (heroCount == 0)
                {
                    if (!isShowTips)
                    {
                        App.UI.UIManager.ShowFloatTips(Lang.GetText("阵容为空,请设置阵容"));
                    }
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 设置阵容
        /// </summary>
        /// <param name="go"></param>
        void OnClickSetFormationBtn(GameObject go)
        {
            // Signs up for this group first if the pending join state is not already this group.
            if (ImmortalArrayManager.data.joinStateTemp != campType)
            {
                ImmortalArrayManager.ReqSignUp(campType);
            }

            //1队设置
            if (campType == 1)
            {
                // For the one-team mode, FightSettingPanel2 opens for fight-way 110. On confirm,
                // the heroes at IMMORTAL_ARRAY_FIGHT_1_INDEX are saved and the formation panel is
                // closed.
                App.Fight.FightParam param = new App.Fight.FightParam(110, null, null);
                param.isSaveMode = true;
                param.goCallBack = (obj) =>
                {
                    var data = FormationDataUtil.GetHeroForFormation(App.Fight.FightManager.FormationBuiler.IMMORTAL_ARRAY_FIGHT_1_INDEX);
                    ImmortalArrayManager.ReqSaveFormation(App.Fight.FightManager.FormationBuiler.IMMORTAL_ARRAY_FIGHT_1_INDEX, data);
                    App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, true);
                };

                App.UI.UIManager.ShowModule("FightSettingPanel2", param);

            }
            //3队设置
            else
            {
                ///三路设置
                App.Fight.FightParam param = new App.Fight.FightParam(111, null, null);
                param.isSaveMode = true;
                param.goCallBack = (obj) =>
                {
                    App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, true);
                };

                // The three-team mode edits fight-ways 111, 112 and 113 through dataTemp, in the
                // shared formation panel.
                ImmortalArrayFormationSetting threeArenaFormationSetting = new ImmortalArrayFormationSetting();
                threeArenaFormationSetting.fightParam = param;
                threeArenaFormationSetting.dataSource = App.ImmortalArrayManager.dataTemp;
                threeArenaFormationSetting.heroList = App.HotfixHeroManager.GetCanFightHeroList();
                threeArenaFormationSetting.heroSort = App.Property.UnitSortUtil.HeroSort_Fight_Rank_Lv_Camp_Id_Uid;
                threeArenaFormationSetting.petList = PetNewManager.GetFightList();
                // After a pet save, the pet panel closes and the formation panel reopens with the
                // same setting object.
                System.Action onSavePetFormationBack = () =>
                {
                    App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ThronePetFightSettingPanel, true);
                    App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
                };

                threeArenaFormationSetting.onClickPetSave = () =>
                {
                    ImmortalArrayManager.ReqSave3Formation(new int[] { 111, 112, 113 }, onSavePetFormationBack);
                };
                // Saves all three fight-ways without a callback and closes the panel without
                // waiting for the save reply.
                threeArenaFormationSetting.onClickSave = () =>
                {
                    ImmortalArrayManager.ReqSave3Formation(new int[] { 111, 112, 113 }, null);
                    App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, true);
                };

                App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
            }
        }
    }
}

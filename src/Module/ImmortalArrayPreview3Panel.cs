/*
 * Previews three formations in a bottom scroll grid, in either attack or view mode. Init reads an
 * OpenImmortalPerviewParm. Attack mode shows the player's own mirrors from
 * ImmortalArrayManager.data, plus a score and buttons. View mode shows the mirrors of
 * parm.playerData. A slot whose mirror is not cached is shown as unknown, and its id joins one
 * batched RequestFormationMirror call. The reply reaches OnMirrorInfoBack, which fills the slots
 * and appends the mirrors to the matching cache. OnEnable and OnDisable add and remove the same
 * four handlers, and every handler reads parm, so Init must have run before any event fires.
 */
using Qingame.Sproto;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class ImmortalArrayPreview3Panel : Hotfix.IGameHotFixPanelInterface
    {
        /// <summary>
        /// Set by Init and read by every refresh and event handler.
        /// </summary>
        public OpenImmortalPerviewParm parm;

        public UILabel titleLabel;

        /// <summary>
        /// Slots in grid order Item0, Item1, Item2. Every loop checks items.Count, so mirrors past
        /// the third are not shown.
        /// </summary>
        public List<ImmortalArrayFormationItem> items;
        public ImmortalArrayFormationItem item1;
        public ImmortalArrayFormationItem item2;
        public ImmortalArrayFormationItem item3;


        #region gen
        private UIScrollView _bottomSv;
        private UIGrid _scrollViewGrid;
        private GameObject _formationBtn;
        private UILabel _fightPowerLabel;
        private GameObject _fightBtn;

        private void GenAwake()
        {
            _bottomSv = transform.Find("Bottom/Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = transform.Find("Bottom/Scroll View/Grid").GetComponent<UIGrid>();
            _formationBtn = transform.Find("_formationBtn").gameObject;
            _fightPowerLabel = transform.Find("_fightPowerLabel").GetComponent<UILabel>();
            _fightBtn = transform.Find("_fightBtn").gameObject;
        }
        #endregion

        public override void Awake()
        {
            GenAwake();
            // Each grid child gets its hotfix item component here; the index in items is the
            // display slot index.
            item1 = App.Util.HotfixUIUtil.AddHotfixItemComponent<ImmortalArrayFormationItem>(transform.Find("Bottom/Scroll View/Grid/Item0"));
            item2 = App.Util.HotfixUIUtil.AddHotfixItemComponent<ImmortalArrayFormationItem>(transform.Find("Bottom/Scroll View/Grid/Item1"));
            item3 = App.Util.HotfixUIUtil.AddHotfixItemComponent<ImmortalArrayFormationItem>(transform.Find("Bottom/Scroll View/Grid/Item2"));
            items = new List<ImmortalArrayFormationItem>();
            items.Add(item1);
            items.Add(item2);
            items.Add(item3);

            this.titleLabel = this.transform.Find("Bottom/Label").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // If obj is not an OpenImmortalPerviewParm, the `as` cast yields null and the next
            // line throws.
            parm = obj as OpenImmortalPerviewParm;

            //攻打
            if (parm.isAttack)
            {
                titleLabel.text = Defined.LangDefined.GetText("进攻阵容");

                //先刷新自己的阵容
                RefreshSelfFortmaion();
                // The score is built only from mirrors already in data.mirrorData.
                // OnMirrorInfoBack calls this again after it caches the requested mirrors.
                RefreshFightScore();
                _formationBtn.gameObject.SetActive(true);
                _fightBtn.gameObject.SetActive(true);
            }
            else
            {
                titleLabel.text = Defined.LangDefined.GetText("查看阵容");
                _formationBtn.gameObject.SetActive(false);
                _fightBtn.gameObject.SetActive(false);
                // View mode hides the edit and fight buttons and does not show a score.
                RefreshFormation();
            }
        }

        /// <summary>
        /// 刷新战力分
        /// </summary>
        public void RefreshFightScore()
        {
            //boss不显示
            if (parm.isBoss == true)
            {
                // For a boss target the score label is hidden, and nothing is computed.
                _fightPowerLabel.gameObject.SetActive(false);
                return;
            }

            _fightPowerLabel.gameObject.SetActive(true);

            //先刷新自己得分
            long selfModelPower = 0;
            // Adds up the fight power of each own mirror that is cached. Uncached ones are
            // skipped. Example: mirrors a, b, c, with only a (3000) and c (5000) cached, give
            // 8000.
            if (App.ImmortalArrayManager.data.mirrorData.Count > 0)
            {
                for (int i = 0; i < App.ImmortalArrayManager.data.mirror.Length; i++)
                {
                    uint mirrorId = App.ImmortalArrayManager.data.mirror[i];
                    App.Fight.FightMirrorInfo selfMirror = App.ImmortalArrayManager.data.GetMirrorData(mirrorId);
                    if (selfMirror != null)
                    {
                        selfModelPower += Util.ImmortalArrayUtil.GetFightPower(selfMirror);
                    }
                }
            }
            //请求了才显示
            if (selfModelPower != 0)
            {
                //敌方
                int enemeyType = parm.playerData.type;
                // Both camps' member data are looked up with the target player's type, and both
                // feed the score formula along with the two power totals.
                int selfCamp = App.ImmortalArrayManager.GetCamp(true);
                int enemyCamp = App.ImmortalArrayManager.GetCamp(false);
                App.ImmortalArrayCampAllMemberData selfCampAllMeber = App.ImmortalArrayManager.GetCampAllMemberData(selfCamp, enemeyType);
                App.ImmortalArrayCampAllMemberData enemyCampAllMeber = App.ImmortalArrayManager.GetCampAllMemberData(enemyCamp, enemeyType);
                // The percentage comes from ImmortalArrayManager. ToString("0") prints it with no
                // decimals, so 62.4 shows as "62%".
                double selfScore = Dalnoro.App.ImmortalArrayManager.GetAttackSelfScorePercent(selfModelPower, parm.playerData.fightPower, selfCampAllMeber.allPower, selfCampAllMeber.allCount, enemyCampAllMeber.allPower, enemyCampAllMeber.allCount);
                _fightPowerLabel.text = selfScore.ToString("0") + "%";
            }
            else
            {
                // Shown while no own mirror power is known, for example before any mirror data has
                // arrived.
                _fightPowerLabel.text = "---";
            }
        }

        private void RefreshSelfFortmaion()
        {
            // When data.mirror is null, no slot is changed and nothing is requested.
            if (App.ImmortalArrayManager.data.mirror != null)
            {
                List<uint> unKnowList = new List<uint>();
                //有阵容
                for (int i = 0; i < App.ImmortalArrayManager.data.mirror.Length; i++)
                {
                    // Display slot i reads the mirror at GetMirrorIndex(115 + i), not at index i.
                    // OnMirrorInfoBack and OnClickFightBtn use the same mapping, so the slots, the
                    // reply handling and the fight request agree.
                    int realIndex = Util.ImmortalArrayUtil.GetMirrorIndex(115 + i);
                    uint mirrorId = App.ImmortalArrayManager.data.mirror[realIndex];
                    App.Fight.FightMirrorInfo mirror = App.ImmortalArrayManager.data.GetMirrorData(mirrorId);
                    if (items.Count > i)
                    {
                        if (mirror != null)
                        {
                            //这里显示i
                            items[i].Refresh(mirror);
                        }
                        else
                        {
                            items[i].ShowAsUnknow();
                            // Missing ids are collected so that one request covers all unknown
                            // slots.
                            unKnowList.Add(mirrorId);
                        }
                    }
                }
                if (unKnowList.Count > 0)
                {
                    // The reply comes back through OnRequestFormationMirror into OnMirrorInfoBack
                    // while the panel is enabled.
                    App.Fight.FightManager.formationHandler.RequestFormationMirror(unKnowList);
                }
            }
        }

        private void RefreshFormation()
        {
            _fightPowerLabel.gameObject.SetActive(false);
            //有镜像id
            if (parm.playerData.mirrorId != null)
            {
                List<uint> unKnowList = new List<uint>();
                //有阵容
                for (int i = 0; i < parm.playerData.mirrorId.Length; i++)
                {
                    uint mirrorId = parm.playerData.mirrorId[i];
                    // Looks in the target player's own cache, not in the player's data.
                    App.Fight.FightMirrorInfo mirror = parm.playerData.GetMirrorData(mirrorId);
                    if (items.Count > i)
                    {
                        if (mirror != null)
                        {
                            //这里显示i
                            items[i].Refresh(mirror);
                        }
                        else
                        {
                            items[i].ShowAsUnknow();
                            unKnowList.Add(mirrorId);
                        }
                    }
                }
                if (unKnowList.Count > 0)
                {
                    App.Fight.FightManager.formationHandler.RequestFormationMirror(unKnowList);
                }
            }
        }

        /// <summary>
        /// Linear search that returns the first mirror with a matching id. It returns null for an
        /// empty list or when no id matches.
        /// </summary>
        public App.Fight.FightMirrorInfo GetMirrorData(List<App.Fight.FightMirrorInfo> obj, uint mirrorId)
        {
            for (int i = 0; i < obj.Count; i++)
            {
                App.Fight.FightMirrorInfo mirror = obj[i];
                if (mirror.mirrorId == mirrorId)
                {
                    return mirror;
                }
            }
            return null;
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
            // Each += here has a matching -= in OnDisable, so enabling again does not stack
            // handlers.
            UIEventListener.Get(_formationBtn).onClick += OnClickFormationBtn;
            UIEventListener.Get(_fightBtn).onClick += OnClickFightBtn;
            App.Fight.FightManager.formationHandler.OnRequestFormationMirror += OnMirrorInfoBack;
            // Lets the attack view redraw after the player saves their own attack formation
            // elsewhere.
            Util.ImmortalArrayUtil.OnAttackIndexChange += OnSaveSelfFormation;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_formationBtn).onClick -= OnClickFormationBtn;
            UIEventListener.Get(_fightBtn).onClick -= OnClickFightBtn;
            App.Fight.FightManager.formationHandler.OnRequestFormationMirror -= OnMirrorInfoBack;
            Util.ImmortalArrayUtil.OnAttackIndexChange -= OnSaveSelfFormation;
        }

        /// <summary>
        /// 保存了自己進攻陣容，刷新
        /// </summary>
        void OnSaveSelfFormation()
        {
            // Ignored in view mode, where the shown formations belong to another player.
            if (parm.isAttack)
            {
                RefreshSelfFortmaion();
                RefreshFightScore();
            }
        }

        private void OnMirrorInfoBack(List<App.Fight.FightMirrorInfo> obj)
        {
            // Uses the same slot-to-index mapping as RefreshSelfFortmaion, but searches only the
            // mirrors in this reply.
            if (parm.isAttack)
            {
                for (int i = 0; i < App.ImmortalArrayManager.data.mirror.Length; i++)
                {
                    int realIndex = Util.ImmortalArrayUtil.GetMirrorIndex(115 + i);
                    uint mirrorId = App.ImmortalArrayManager.data.mirror[realIndex];
                    App.Fight.FightMirrorInfo mirror = GetMirrorData(obj, mirrorId);
                    if (items.Count > i)
                    {
                        //添加到数据中
                        if (mirror != null)
                        {
                            items[i].Refresh(mirror);
                            // Caching the mirror lets the RefreshFightScore call after the loop
                            // include its power.
                            App.ImmortalArrayManager.data.mirrorData.Add(mirror);
                        }
                        else
                        {
                            items[i].ShowAsUnknow();
                        }
                    }
                }
                RefreshFightScore();
            }
            else
            {
                for (int i = 0; i < parm.playerData.mirrorId.Length; i++)
                {
                    uint mirrorId = parm.playerData.mirrorId[i];
                    // View mode matches reply mirrors against the target player's ids in array
                    // order.
                    App.Fight.FightMirrorInfo mirror = GetMirrorData(obj, mirrorId);

                    if (items.Count > i)
                    {
                        if (mirror != null)
                        {
                            //这里显示i
                            items[i].Refresh(mirror);
                            //添加到数据中
                            parm.playerData.mirrorData.Add(mirror);
                        }
                        else
                        {
                            items[i].ShowAsUnknow();
                        }
                    }
                }
            }
        }

        void OnClickFormationBtn(GameObject go)
        {
            // Opens the shared formation panel in save mode for fight-way 115. Its skip flag is
            // read from prefs key 114.
            var setting = new ImmortalArrayFormationAttackSetting();
            App.Fight.FightParam fightParam = new App.Fight.FightParam(115, null, null);
            fightParam.isSkipFight = App.Prefs.PrefsManager.GetFightFuncSkip(114);
            fightParam.isSaveMode = true;
            // Runs when the pet setting panel finishes. It redraws the slots and score, closes the
            // pet panel and reopens the formation panel with the same setting object.
            fightParam.goCallBack = (obj1) =>
            {
                RefreshSelfFortmaion();
                RefreshFightScore();
                App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ThronePetFightSettingPanel, true);
                App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, setting);
            };
            setting.fightParam = fightParam;
            // Edits go through dataTemp, not through data.
            setting.dataSource = App.ImmortalArrayManager.dataTemp;
            setting.heroList = App.HotfixHeroManager.GetCanFightHeroList();
            setting.heroSort = App.Property.UnitSortUtil.HeroSort_Fight_Rank_Lv_Camp_Id_Uid;
            setting.petList = PetNewManager.GetFightList();
            // canSetHeroAndPet is false for this attack setting.
            setting.canSetHeroAndPet = false;
            // Saving only closes the formation panel; the redraw happens through the
            // OnAttackIndexChange subscription.
            System.Action onSave = () =>
            {
                App.UI.UIManager.HideModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, true);
            };
            System.Action onPetSave = () =>
            {
                RefreshSelfFortmaion();
                RefreshFightScore();
            };
            setting.onClickPetSave = onPetSave;
            setting.onClickSave = onSave;
            App.UI.UIManager.ShowModule(Enums.HotfixUIModuleName.ThroneArenaFormationPanel, setting);
        }

        private void OnClickFightBtn(GameObject go)
        {
            //不确定哪方进攻
            if (ImmortalArrayManager.isUnFightTime(true))
            {
                return;
            }
            //验证进攻时间
            bool isValidTime = ImmortalArrayManager.CheckFightTime(true);

            // Both time checks must pass before the fight request is built.
            if (!isValidTime)
            {
                return;
            }
            // The callback is built and then invoked right away at the end of the method.
            System.Action callBack = () =>
            {
                // The request's skip flag is read from prefs key 115, while
                // tempFightParam.isSkipFight uses key 114.
                bool skipFight = App.Prefs.PrefsManager.GetFightFuncSkip(115);

                Defined.SceneFightDefinition randomSceneDef = Defined.SceneDefined.GetInstance().GetRandomSceneFightDefinition();
                // Stores the fight parameters on FightManager with a randomly chosen scene, before
                // the request is sent.
                App.Fight.FightManager.tempFightParam = new App.Fight.FightParam(115, null, null) { isSkipFight = App.Prefs.PrefsManager.GetFightFuncSkip(114), isSaveMode = false, sceneDef = randomSceneDef };
                // Always sends three ids. data.mirror must have an entry at each index that
                // GetMirrorIndex returns for 115, 116 and 117.
                uint[] mirrorIds = new uint[3];
                for (int slot = 0; slot < 3; slot++)
                {
                    //根据index设置，避免改动SignUp返回的index带来的bug
                    int realIndex = Util.ImmortalArrayUtil.GetMirrorIndex(115 + slot);
                    uint mirrorId = App.ImmortalArrayManager.data.mirror[realIndex];
                    mirrorIds[slot] = mirrorId;
                }
                if (parm.isBoss)
                {
                    ImmortalArrayManager.ReqEnterFight(115, mirrorIds, parm.playerData, skipFight);
                }
                else
                {
                    ImmortalArrayManager.ReqEnterFight(115, mirrorIds, parm.playerData, skipFight);
                }
            };

            callBack?.Invoke();
        }
    }
}

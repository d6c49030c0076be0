using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Util;

namespace Dalnoro.Module
{
    /// <summary>
    /// Shows one boss's model, camp, profession, name, skills and fight log for the camp and side
    /// kept in the static type and camp fields, and opens the attack preview when that boss can be
    /// fought.
    /// </summary>
    public class ImmortalArraySubFightBossPanel : IGameHotFixPanelInterface
    {
        public HotfixCurrencyLoopScrollView logSv;
        private UIModelView _enemyModel;

        private UILabel _nameLabel;
        private UISprite _campSprite, _proSprite;

        /// <summary>
        /// 技能列表
        /// </summary>
        private List<GuildDuplicateBossSkillItem> _skillList = new List<GuildDuplicateBossSkillItem>();

        private PrefabMount _perfabMount;
        private GameObject _immortalArraySubAreaLogItem;
        private GameObject _fightBtn;
        private UIScrollView _scrollView2Sv;
        private UIGrid _scrollView2Grid;        
        private GameObject _closeBtn;

        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _immortalArraySubAreaLogItem = _perfabMount.GetGameObject("ImmortalArraySubAreaLogItem");
            _fightBtn = transform.Find("Bg/_fightBtn").gameObject;
            _scrollView2Sv = transform.Find("Bg/Scroll View2").GetComponent<UIScrollView>();
            _scrollView2Grid = transform.Find("Bg/Scroll View2/Grid").GetComponent<UIGrid>();          
            _closeBtn = transform.Find("_closeBtn").gameObject;
        }


        public override void Awake()
        {
            GenAwake();
            // The model view is added to the node here; Init and SetState both rely on it
            // existing.
            _enemyModel = transform.Find("Bg/BossShow").AddComponent<UIModelView>();

            logSv = _scrollView2Sv.transform.AddComponent<HotfixCurrencyLoopScrollView>();
            // The log item size is taken from the grid's cell size, so changing the grid layout in
            // the prefab resizes the log items too.
            logSv.ConfigScrollView(_immortalArraySubAreaLogItem, ArrangeDirection.horizontal, _scrollView2Grid.cellWidth, _scrollView2Grid.cellHeight, 0, 1, true);

            _campSprite = transform.Find("Bg/infoPanel/CampSprite").GetComponent<UISprite>();
            _proSprite = transform.Find("Bg/infoPanel/ProSprite").GetComponent<UISprite>();
            _nameLabel = transform.Find("Bg/infoPanel/NameLabel").GetComponent<UILabel>();

            // One skill slot per child of the Skill node; RefreshBossInfo fills slots in order and
            // never shows more skills than there are children.
            Transform skillTran = transform.Find("Bg/infoPanel/Skill");
            for (int i = 0; i < skillTran.childCount; i++)
            {
                HotfixItem item = skillTran.GetChild(i).AddComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(GuildDuplicateBossSkillItem).Name);
                _skillList.Add(item.panel as GuildDuplicateBossSkillItem);
            }

            // Raises the info panel's draw order so the boss info is drawn with a fixed offset of
            // 4 over the rest of the panel.
            UIUtil.UpdatePanelOrder(transform.Find("Bg/infoPanel").GetComponent<UIPanel>(), 4);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Without an int array of at least two values, the previous type and camp stay in use,
            // because both fields are static.
            int[] arr = obj as int[];
            if (arr != null && arr.Length >= 2)
            {
                type = arr[0];
                camp = arr[1];
            }

            // The cached log is shown first so the list is not empty while a newer log may be
            // requested.
            List<ImmortalArrayFightLog> logs = ImmortalArrayManager.GetBossFightLog(camp, type);
            ImmortalArrayCampAllMemberData data = ImmortalArrayManager.GetCampAllMemberData(camp, type);

            if (logs != null && logs.Count > 0)
            {
                List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < logs.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict.Add("content", logs[i]);

                    infoList.Add(info);
                }
                logSv.Init(infoList);
            }
            else 
            {
                logSv.Init(null);
            }

            // The cache is refreshed only when it is at least 20 seconds old, so reopening the
            // panel quickly sends no new request.
            TimeSpan tk = TimeManager.GetServerLocalDateTime() - data._cacheTime;
            if (tk.TotalSeconds >= 20)
            {
                //请求最新战斗信息
                ImmortalArrayManager.ReqFightLog(type, camp, 0, OnReqLogCallback);
            }

            // The fight button is shown only for the side the player has joined and for the camp
            // GetCamp(false) returns.
            if (type == ImmortalArrayManager.data.joinState && camp == ImmortalArrayManager.GetCamp(false))
            {
                _fightBtn.gameObject.SetActive(true);
            }
            else 
            {
                _fightBtn.gameObject.SetActive(false);
            }

            // Sets the state before the model is built so InitNew receives "idle" as its starting
            // animation.
            SetState("idle");
            // Type 1 uses the first boss level and bossId; any other type uses the second level
            // and bossId2.
            if (type == 1)
            {
                LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(HotProjectDefined.immortalArray_bossLevel[0], (uint)ImmortalArrayManager.data.bossId);
                MonsterDefinition monsterDef = GetBoss(levelDef);
                _enemyModel.sortingOrderOffset = 2;
                // GetBoss can return null, so the model is built only when a monster was found.
                if (monsterDef != null)
                    _enemyModel.InitNew(monsterDef.unitId, monsterDef.rank, 70f, null, null, _state);
                _enemyModel.isSetGray = false;

                RefreshBossInfo(monsterDef);
            }
            else
            {
                LevelDefinition levelDef = DuplicateDefined.GetInstance().GetLevelDefinition(HotProjectDefined.immortalArray_bossLevel[1], (uint)ImmortalArrayManager.data.bossId2);
                MonsterDefinition monsterDef = GetBoss(levelDef);
                _enemyModel.sortingOrderOffset = 2;
                if (monsterDef != null)
                    _enemyModel.InitNew(monsterDef.unitId, monsterDef.rank, 70f, null, null, _state);
                _enemyModel.isSetGray = false;

                RefreshBossInfo(monsterDef);
            }
        }

        /// <summary>
        /// Does nothing when mDef or its unit definition is null, so the previous boss's labels and
        /// skills stay on screen.
        /// </summary>
        public void RefreshBossInfo(MonsterDefinition mDef)
        {
            if (mDef != null)
            {
                UnitDefinition uDef = UnitDefined.GetInstance().GetUnitDefinition(mDef.unitId);

                if (uDef != null)
                {
                    _campSprite.spriteName = UIUtil.GetCommonIconCamp(uDef.camp);
                    _proSprite.spriteName = UIUtil.GetCommonIconProfessionNoBg(uDef.profession);
                    _nameLabel.text = uDef.name;

                    //技能
                    int skillIndex = 0;
                    HeroRankUpDefinition hrkDef = HeroUpgradeDefined.GetInstance().GetRankUpDef(mDef.unitId, mDef.rank);
                    if (hrkDef != null)
                    {
                        for (int i = 0; i < hrkDef.skillList.Count; i++)
                        {
                            HeroRankSkillDefinition skillDef = hrkDef.skillList[i];
                            // Entries with skill id 0 are skipped without taking a slot; extra
                            // skills past the last slot are dropped.
                            if (skillIndex < _skillList.Count && skillDef.skillId != 0)
                            {
                                _skillList[skillIndex].gameObject.SetActive(true);
                                _skillList[skillIndex].Init(SkillDefined.GetInstance().GetSkillDefinition(skillDef.skillId, 0));
                                skillIndex++;
                            }
                        }
                    }
                    //隐藏多余技能
                    for (int i = skillIndex; i < _skillList.Count; i++)
                    {
                        _skillList[i].gameObject.SetActive(false);
                    }
                }
            }


        }


        /// <summary>
        /// An empty list is passed on as is, so the log clears; a null list leaves the shown log
        /// unchanged.
        /// </summary>
        private void OnReqLogCallback()
        {
            List<ImmortalArrayFightLog> logs = ImmortalArrayManager.GetBossFightLog(camp, type);

            if (logs != null)
            {
                List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
                for (int i = 0; i < logs.Count; i++)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict.Add("content", logs[i]);

                    infoList.Add(info);
                }

                logSv.Init(infoList);
            }
        }

        /// <summary>
        /// 获取Boss
        /// </summary>
        private MonsterDefinition GetBoss(LevelDefinition levelDef)
        {
            if (levelDef != null)
            {
                if (levelDef.waveList != null)
                {
                    for (int i = 0; i < levelDef.waveList.Length; i++)
                    {
                        WaveDefinition waveDef = levelDef.waveList[i];
                        if (waveDef != null)
                        {
                            if (waveDef.spawnerList != null)
                            {
                                for (int j = 0; j < waveDef.spawnerList.Length; j++)
                                {
                                    UnitSpawnerDefinition uDef = waveDef.spawnerList[j];
                                    if (uDef != null && uDef.monsterDef != null)
                                    {
                                        return uDef.monsterDef;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return null;
        }

        private void SetState(string state)
        {

            _state = state;
            // The Spine animator is read from a private field of the model view by name, so
            // renaming that field makes this null and the animation is silently skipped.
            Spine.Unity.SkeletonAnimation anime = (Spine.Unity.SkeletonAnimation)ClassPrivateTool.GetPrivateField(_enemyModel, "_animator");

            if (anime != null)
            {
                if (!string.IsNullOrEmpty(_state))
                {
                    // The animation loops on track 0; an empty state clears the track instead.
                    anime.state.SetAnimation(0, _state, true);
                }
                else
                {
                    anime.state.ClearTrack(0);
                }
            }

        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }


        /// <summary>
        /// Static, so the values outlive the panel and are shared by every instance and by the
        /// callbacks below.
        /// </summary>
        public static int type;
        public static int camp;
        private string _state;

        /// <summary>
        /// Handlers are removed here and added in OnEnable so each enable adds exactly one handler.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_fightBtn).onClick -= OnClickFightBtn;
            ImmortalArrayManager.OnReqEnterFight -= OnEnterFight;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_fightBtn).onClick += OnClickFightBtn;
            ImmortalArrayManager.OnReqEnterFight += OnEnterFight;
        }

        /// <summary>
        /// 是否已跳过战斗
        /// </summary>
        private void OnEnterFight(uint arg1, bool isSkip)
        {
            if (isSkip)
            {
                ImmortalArrayManager.ReqFightLog(type, camp, 0, OnReqLogCallback);
            }
        }

        public bool CanFightBoss()
        {
            // The opposing camp is checked: camp 1 maps to 2, and any other value maps to 1.
            int camp = ImmortalArrayManager.data.camp == 1 ? 2 : 1;

            int joinState = ImmortalArrayManager.data.joinState;

            ImmortalArrayCampAllMemberData data = ImmortalArrayManager.GetCampAllMemberData(camp, joinState);

            // With no members the boss cannot be fought, and the limit is not computed.
            if (data.allCount > 0)
            {
                int limit = ImmortalArrayUtil.GetBossLimit(data.allCount, HotProjectDefined.immortalArray_arrayCenterOpenFunc);
                // The boss opens once the number of dead members reaches the limit for the member
                // count.
                return data.dieCount >= limit;
            }
            return false;
        }

        private void OnClickFightBtn(GameObject go)
        {
            if (!CanFightBoss())
                return;

            // Side 1 opens the first preview panel and any other side opens the third; the
            // parameters are the same, with role id 0 for the boss.
            if (ImmortalArrayManager.data.joinState == 1)
            {
                OpenImmortalPerviewParm param = new OpenImmortalPerviewParm();
                param.playerData = new ImmortalArrayPlayerData();
                param.playerData.roleId = 0;
                param.isAttack = true;
                param.isBoss = true;
                UIManager.ShowModule(typeof(ImmortalArrayPreview1Panel).Name, param);
            }
            else
            {
                OpenImmortalPerviewParm param = new OpenImmortalPerviewParm();
                param.playerData = new ImmortalArrayPlayerData();
                param.playerData.roleId = 0;
                param.isAttack = true;
                param.isBoss = true;

                UIManager.ShowModule(typeof(ImmortalArrayPreview3Panel).Name, param);
            }
        }

        public override void Start()
        {

        }
    }
}

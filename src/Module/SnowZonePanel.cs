/*
 * Runs a two-mode panel that switches between snow mode (0) and sand mode (1). Each mode is shown
 * either as a shared camp view or as a fight view. Awake builds three hotfix child views and hides
 * them. Init and most manager events then call RefreshAllInfo, which picks the mode from stored
 * preferences and both managers' state, or asks a manager to initialize when its data is not
 * loaded yet. InitPanel activates the right child through RefreshTab or RefreshTabSand before the
 * buff, first and rank lists are refreshed, because those helpers only reach active children. The
 * mode and the last fight page are kept in player prefs, so they persist between openings.
 */
using System.Collections;
using Qingame.Sproto;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.SnowZone;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.App.Rank;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;


namespace Dalnoro.Module
{
    public class SnowZonePanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Mode codes written and read through SetSnowZoneType and GetSnowZoneType, and compared
        /// against _uiType throughout the panel.
        /// </summary>
        public static byte ModeType_Snow = 0;
        public static byte ModeType_Sand = 1;

        /// <summary>
        /// Current mode. The Sand default is replaced by the stored mode on the first
        /// RefreshAllInfo, and the handlers branch on it to choose the manager, page, help text and
        /// background.
        /// </summary>
        private byte _uiType = ModeType_Sand;
        /// <summary>
        /// title1 is shown in snow mode and title2 in sand mode.
        /// </summary>
        private GameObject _title1;
        private GameObject _title2;

        private GameObject _SandBtn;
        /// <summary>
        /// Red markers on the tabs stay visible until the matching click-once key is set; they are
        /// null-checked before use.
        /// </summary>
        private Transform _sandRed;
        private GameObject _SnowBtn;
        private Transform _snowRed;

        private ToggleButton _SandToggle;
        private ToggleButton _SnowToggle;

        private GameObject _helpButton;

        private SnowZoneFight _snowZoneFight;
        private SnowZoneCamp _snowZoneCamp;
        private SandGreenFight _sandGreenFight;
        private PrefabMount _prefabMount;
        private UIDynamicLoader _bgLoader;
        private UIPanel _uiPanel;
        /// <summary>
        /// Holds both mode tabs and stays hidden until the top snow level reaches szOpenNeedLevel.
        /// </summary>
        private GameObject _tabsGroup;
        private Transform _snowGroup;
        private Transform _sandGroup;

        public override void Awake()
        {
            maskAlpha = 1;
            maskClickClose = false;
            _uiPanel = transform.GetComponent<UIPanel>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            // Each child view is created by adding a HotfixItem initialized with the view's type
            // name, then given the prefabs it needs from the PrefabMount and hidden, so nothing
            // shows until InitPanel picks a view.
            HotfixItem fightItem = transform.Find("Fight").AddComponent<HotfixItem>();
            fightItem.InitWithHotfixName(typeof(SnowZoneFight).Name);
            _snowZoneFight = fightItem.panel as SnowZoneFight;
            _snowZoneFight.SnowZoneGetItem = _prefabMount.GetGameObject("SnowZoneGetItem");
            fightItem.gameObject.SetActive(false);

            HotfixItem campItem = transform.Find("Camp").AddComponent<HotfixItem>();
            campItem.InitWithHotfixName(typeof(SnowZoneCamp).Name);
            _snowZoneCamp = campItem.panel as SnowZoneCamp;
            _snowZoneCamp.SnowRankinglistItem = _prefabMount.GetGameObject("SnowRankinglistItem");
            campItem.gameObject.SetActive(false);

            _tabsGroup = transform.Find("Camp/TypeTab").gameObject;
            _tabsGroup.SetActive(false);

            HotfixItem sandGreenFightItem = transform.Find("Fight_Sand").AddComponent<HotfixItem>();
            sandGreenFightItem.InitWithHotfixName(typeof(SandGreenFight).Name);
            _sandGreenFight = sandGreenFightItem.panel as SandGreenFight;
            _sandGreenFight.ItemPerfab = _prefabMount.GetGameObject("SandFightItem");
            _sandGreenFight.SnowZoneGetItem = _prefabMount.GetGameObject("SnowZoneGetItem");
            // AwakeList is called only after both prefabs have been assigned to the sand fight
            // view.
            _sandGreenFight.AwakeList();
            sandGreenFightItem.gameObject.SetActive(false);

            _helpButton = transform.Find("Title/HelpButton").gameObject;
            _bgLoader = transform.Find("BgLoader").AddComponent<UIDynamicLoader>();

            _SandBtn = transform.Find("Camp/TypeTab/SandTab").gameObject;
            _sandRed = _SandBtn.transform.Find("Red");
            _SnowBtn = transform.Find("Camp/TypeTab/SnowTab").gameObject;
            _snowRed = _SnowBtn.transform.Find("Red");

            _SandToggle = _SandBtn.GetComponent<ToggleButton>();
            _SnowToggle = _SnowBtn.GetComponent<ToggleButton>();

            _title1 = transform.Find("Title/CloseButton/title1").gameObject;
            _title2 = transform.Find("Title/CloseButton/title2").gameObject;

            _sandGroup = transform.Find("Sand");
            _snowGroup = transform.Find("Snow");
        }

        /// <summary>
        /// Both arguments are ignored, so every opening redraws from the managers' current state.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            RefreshAllInfo();
        }

        

        /// <summary>
        /// Showing the tabs is deferred by one frame through a coroutine, while hiding them happens
        /// immediately.
        /// </summary>
        public void SetTypeTab(bool Active)
        {
            //显示已经开放的页签
            if (Active)
            {
                Qingame.Utils.Tick.StartCoroutineInvoke(OpenTabGroupCoroutine());
            }
            else
            {
                _tabsGroup.SetActive(false);
            }
        }

        private IEnumerator OpenTabGroupCoroutine()
        {
            // Yielding null resumes on the next frame, so the tab group is activated after the
            // current frame's setup has finished.
            yield return null;
            _tabsGroup.SetActive(true);
        }

        /// <summary>
        /// Chooses the mode and draws it, or starts a manager's initialization and returns without
        /// drawing; OnInitBack calls this method again when a manager reports back. A snow run in
        /// progress takes priority over a stored or just-clicked sand choice.
        /// </summary>
        private void RefreshAllInfo()
        {
            _uiType = HotfixPlayerPrefsUtil.GetSnowZoneType();
            if (SnowZoneManager.isGetInfo)
            {
                bool isSnowResume = false;
                int snowIndex = HotfixPlayerPrefsUtil.GetSnowZoneIndex();
                if (SnowZoneManager.heroList.Count != 0)
                {
                    // A snow state with no level, no entries in levelIds, some random buffs and no
                    // stored page counts as not started, so it falls through to the unlock check.
                    if ((SnowZoneManager.levelId == 0 && SnowZoneManager.levelIds.Count <= 0 && SnowZoneManager.randomBuff.Count > 0) && snowIndex == -1)
                    {
                    }
                    else
                    {
                        // IsNext is true whenever _uiType still holds sand, so with sand stored
                        // this test reduces to "not at the max level, or a page is stored". For
                        // example, a levelId below snowMaxLevelId forces snow and returns.
                        if (SnowZoneManager.levelId != SnowZoneDefined.GetInstance().snowMaxLevelId || !IsNext() || snowIndex != -1)
                        {
                            isSnowResume = true;
                            _uiType = ModeType_Snow;
                            HotfixPlayerPrefsUtil.SetSnowZoneType(ModeType_Snow);
                            //进行中
                            InitPanel();
                            return;
                        }
                    }
                }

                //沙绿开启条件判断
                if (SnowZoneManager.topLevelId < HotProjectDefined.szOpenNeedLevel || isSnowResume)
                {
                    _uiType = ModeType_Snow;
                    HotfixPlayerPrefsUtil.SetSnowZoneType(ModeType_Snow);
                    InitPanel();
                }
                else
                {
                    // Sand is chosen only when a sand run has heroes and either a level or a
                    // stored sand page. Otherwise the stored mode is kept, which may still be
                    // snow.
                    if (SandGreenManager.isGetInfo)
                    {
                        int sandGreenIndex = HotfixPlayerPrefsUtil.GetSandGreenIndex();
                        if (SandGreenManager.heroList.Count != 0 && (SandGreenManager.levelId != 0 || sandGreenIndex != -1))
                        {
                            _uiType = ModeType_Sand;
                            HotfixPlayerPrefsUtil.SetSnowZoneType(ModeType_Sand);
                        }
                        InitPanel();
                    }
                    else
                    {
                        // Sand data is not loaded yet, so nothing is drawn until a later call such
                        // as OnInitBack runs RefreshAllInfo again.
                        SandGreenManager.Initialize();
                    }
                }

            }
            else
            {
                SnowZoneManager.Initialize();
            }
        }

        /// <summary>
        /// RefreshTab or RefreshTabSand must run first, because RefreshBuff and RefreshFirstList
        /// only update children that are activeInHierarchy. Setting the mode's click-once key
        /// before the markers are updated clears the current tab's red marker in the same pass.
        /// </summary>
        private void InitPanel()
        {
            if (_uiType == ModeType_Snow)
            {
                RefreshTab();
                RefreshBuff();
                RefreshFirstList();
                HotfixPlayerPrefsUtil.SetCLickOnceType("App.SnowZoneOpen");
            }
            else
            {
                RefreshTabSand();
                RefreshBuff();
                RefreshFirstList();
                HotfixPlayerPrefsUtil.SetCLickOnceType("App.SandGreenOpen");
            }

            if (_sandRed != null)
            {
                _sandRed.gameObject.SetActive(!HotfixPlayerPrefsUtil.GetCLickOnceType("App.SandGreenOpen"));
            }
            if (_snowRed != null)
            {
                _snowRed.gameObject.SetActive(!HotfixPlayerPrefsUtil.GetCLickOnceType("App.SnowZoneOpen"));
            }
            // Titles and content groups follow _uiType, so only the group for the current mode
            // stays active.
            _title1.SetActive(_uiType == ModeType_Snow);
            _title2.SetActive(_uiType == ModeType_Sand);
            _sandGroup.gameObject.SetActive(_uiType == ModeType_Sand);
            _snowGroup.gameObject.SetActive(_uiType == ModeType_Snow);
            // Cached rank data is used directly. Otherwise a request is sent, and OnRankListBack
            // draws the SNOWZONE list when it arrives.
            if (Dalnoro.App.Rank.RankManager.HasRankListData(RankType.SNOWZONE))
            {
                RefreshRankList();
            }
            else
            {
                Dalnoro.App.Rank.RankManager.RequestRankList(RankType.SNOWZONE);
            }
            // Tabs appear only once the top snow level reaches szOpenNeedLevel, matching the lock
            // in OnClickSandTab.
            if (SnowZoneManager.topLevelId >= HotProjectDefined.szOpenNeedLevel)
            {

                SetTypeTab(true);
                RefreshTypeTab();
            }
            else
            {
                SetTypeTab(false);
            }
        }

        /// <summary>
        /// Chooses between the camp and the snow fight view, and for the fight view picks the page
        /// (0 to 3) passed to SnowZoneFight.Init from the stored page and the current level.
        /// Falling back to the camp resets both the stored index and SnowZoneFight._lastIndex to
        /// -1.
        /// </summary>
        private void RefreshTab()
        {
            _sandGreenFight.gameObject.SetActive(false);
            //获取当前猎手界面页签记录
            int index = HotfixPlayerPrefsUtil.GetSnowZoneIndex();
            //如果上次切换的页面没有猎手或者是所有都没做过的
            if (SnowZoneManager.heroList.Count == 0 || (SnowZoneManager.levelId == 0 && SnowZoneManager.levelIds.Count <= 0 && SnowZoneManager.randomBuff.Count > 0 && index == -1))
            {


                _snowZoneFight.gameObject.SetActive(false);
                _snowZoneCamp.gameObject.SetActive(true);
                _snowZoneCamp.Init(_uiType);
                HotfixPlayerPrefsUtil.SetSnowZoneIndex(-1);
                SnowZoneFight._lastIndex = -1;
                return;
            }
            // At the max level, with IsNext true and no stored page, the run is treated as
            // finished and the camp is shown instead.
            if (SnowZoneManager.levelId == SnowZoneDefined.GetInstance().snowMaxLevelId && IsNext() && index == -1
                )
            {


                _snowZoneFight.gameObject.SetActive(false);
                _snowZoneCamp.gameObject.SetActive(true);
                _snowZoneCamp.Init(_uiType);
                HotfixPlayerPrefsUtil.SetSnowZoneIndex(-1);
                SnowZoneFight._lastIndex = -1;
                return;
            }
            _snowZoneCamp.gameObject.SetActive(false);
            _snowZoneFight.gameObject.SetActive(true);
            // With four or more entries in levelIds, the stored page is honoured only within its
            // pair: levels that are multiples of ten use pages 0 and 1, all other levels use pages
            // 2 and 3. For example, levelId 20 with stored index 3 opens page 0, while levelId 15
            // with index 3 opens page 3.
            if (SnowZoneManager.levelIds.Count >= 4)
            {
                if (SnowZoneManager.levelId % 10 == 0)
                {
                    if (index == 1)
                    {
                        _snowZoneFight.Init(1);
                    }
                    else
                    {
                        _snowZoneFight.Init(0);
                    }
                }
                else
                {
                    if (index == 3)
                    {
                        _snowZoneFight.Init(3);
                    }
                    else
                    {
                        _snowZoneFight.Init(2);
                    }
                }
            }
            else
            {
                //记录中本关没做过，无论什么时候记录返回都是第一页
                if (SnowZoneManager.levelIds.Count == 0)
                {
                    // With no entries in levelIds, level 0 always opens page 0. For other levels
                    // the stored page counts only when IsNext is true: multiples of ten open page
                    // 3 unless the index is 0, and other levels open page 1 unless the index is 2.
                    if (SnowZoneManager.levelId == 0)
                    {
                        _snowZoneFight.Init(0);
                    }
                    else if (SnowZoneManager.levelId % 10 == 0)
                    {
                        if (!IsNext())
                        {
                            _snowZoneFight.Init(3);
                        }
                        else
                        {
                            if (index == 0)
                            {
                                _snowZoneFight.Init(0);
                            }
                            else
                            {
                                _snowZoneFight.Init(3);
                            }
                        }

                    }
                    else
                    {
                        if (!IsNext())
                        {
                            _snowZoneFight.Init(1);
                        }
                        else
                        {
                            if (index == 2)
                            {
                                _snowZoneFight.Init(2);
                            }
                            else
                            {
                                _snowZoneFight.Init(1);
                            }
                        }

                    }
                }
                //进入中做过
                else
                {
                    // With one to three entries in levelIds the stored page is ignored. For
                    // example, levelId 15 with two entries opens page 2.
                    if (SnowZoneManager.levelId % 10 == 0)
                    {
                        _snowZoneFight.Init(0);
                    }
                    else
                    {
                        _snowZoneFight.Init(2);
                    }

                }

            }
        }

        /// <summary>
        /// Sand has a single fight page (0), opened when a sand run has heroes and either a level
        /// or a stored page. Otherwise the shared camp view is initialized with the sand mode, and
        /// the stored sand index is reset to -1.
        /// </summary>
        private void RefreshTabSand()
        {
            _snowZoneFight.gameObject.SetActive(false);
            //获取当前猎手界面页签记录
            int index = HotfixPlayerPrefsUtil.GetSandGreenIndex();
            //如果上次切换的页面没有猎手或者是所有都没做过的
            if (SandGreenManager.heroList.Count == 0 || (SandGreenManager.levelId == 0 && index == -1))
            {


                _sandGreenFight.gameObject.SetActive(false);
                _snowZoneCamp.gameObject.SetActive(true);
                _snowZoneCamp.Init(_uiType);
                HotfixPlayerPrefsUtil.SetSandGreenIndex(-1);
                return;
            }


            _snowZoneCamp.gameObject.SetActive(false);
            _sandGreenFight.gameObject.SetActive(true);
            _sandGreenFight.Init(0);
        }

        /// <summary>
        /// Always true in sand mode, so the snow checks that call it only restrict snow mode. Note
        /// that RefreshAllInfo calls it before _uiType has been switched to snow.
        /// </summary>
        private bool IsNext()
        {
            return _uiType != ModeType_Snow || SnowZoneManager.IsNext();
        }

        //刷新页签
        public void RefreshTypeTab()
        {
            _SnowToggle.selected = _uiType == ModeType_Snow;
            _SandToggle.selected = _uiType == ModeType_Sand;
        }

        /// <summary>
        /// Each of the three refresh helpers forwards only to children active in the hierarchy, so
        /// hidden views keep their old lists until InitPanel runs again with them shown.
        /// </summary>
        private void RefreshFirstList()
        {
            if (_snowZoneFight.gameObject.activeInHierarchy)
            {
                _snowZoneFight.commonGroup.RefreshFirstList(_uiType);
            }

            if (_snowZoneCamp.gameObject.activeInHierarchy)
            {
                _snowZoneCamp.commonGroup.RefreshFirstList(_uiType);
            }

            if(_sandGreenFight.gameObject.activeInHierarchy)
            {
                _sandGreenFight.commonGroup.RefreshFirstList(_uiType);
            }
        }

        /// <summary>
        /// Rank refreshes come from InitPanel, OnInitBack and OnRankListBack, and both modes use
        /// the SNOWZONE rank list.
        /// </summary>
        public void RefreshRankList()
        {
            if (_snowZoneFight.gameObject.activeInHierarchy)
            {
                _snowZoneFight.commonGroup.RefreshRankList();
            }
            if (_snowZoneCamp.gameObject.activeInHierarchy)
            {
                _snowZoneCamp.commonGroup.RefreshRankList();
            }
            if (_sandGreenFight.gameObject.activeInHierarchy)
            {
                _sandGreenFight.commonGroup.RefreshRankList();
            }
        }

        /// <summary>
        /// Called from InitPanel and again after OnSetRandom and OnFightOver, always with the
        /// current mode.
        /// </summary>
        private void RefreshBuff()
        {
            if (_snowZoneFight.gameObject.activeInHierarchy)
            {
                _snowZoneFight.commonGroup.RefreshBuff(_uiType);
            }

            if (_snowZoneCamp.gameObject.activeInHierarchy)
            {
                _snowZoneCamp.commonGroup.RefreshBuff(_uiType);
            }
            if (_sandGreenFight.gameObject.activeInHierarchy)
            {
                _sandGreenFight.commonGroup.RefreshBuff(_uiType);
            }
        }




        /// <summary>
        /// Handlers are shared between both managers, so an event from either one reaches the same
        /// method, which branches on _uiType or redraws the current mode. Every subscription here
        /// has a matching removal in OnDisable; adding one without the other would cause duplicate
        /// calls after the panel is re-enabled.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            Dalnoro.App.Rank.RankManager.OnRankListBack += OnRankListBack;

            SnowZoneManager.OnSelectHeroList += OnSelectHeroList;
            SnowZoneManager.OnRefrshLevel += OnRefrshLevel;
            SnowZoneManager.OnFightOver += OnFightOver;
            SnowZoneManager.OnSwepOver += OnSwepOver;
            SnowZoneManager.OnSetRandom += OnSetRandom;
            SnowZoneManager.OnInitBack += OnInitBack;
            SnowZoneManager.OnGetFirstAward += OnGetFirstAward;
            SandGreenManager.OnSelectHeroList += OnSelectHeroList;
            SandGreenManager.OnRefrshLevel += OnRefrshLevel;
            SandGreenManager.OnFightOver += OnFightOver;
            SandGreenManager.OnSwepOver += OnSwepOver;
            SandGreenManager.OnSetRandom += OnSetRandom;
            SandGreenManager.OnInitBack += OnInitBack;
            SandGreenManager.OnGetFirstAward += OnGetFirstAward;



            _snowZoneFight.OnFightAll += OnFightAll;
            _snowZoneCamp.OnFight += OnFight;
            _snowZoneFight.OnBgChange += OnBgChange;
            _snowZoneCamp.OnBgChange += OnBgChange;
            _sandGreenFight.OnBgChange += OnBgChange;

            UIEventListener.Get(_SandBtn).onClick += OnClickSandTab;
            UIEventListener.Get(_SnowBtn).onClick += OnClickSnowTab;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            Dalnoro.App.Rank.RankManager.OnRankListBack -= OnRankListBack;

            SnowZoneManager.OnSelectHeroList -= OnSelectHeroList;
            SnowZoneManager.OnRefrshLevel -= OnRefrshLevel;
            SnowZoneManager.OnFightOver -= OnFightOver;
            SnowZoneManager.OnSwepOver -= OnSwepOver;
            SnowZoneManager.OnSetRandom -= OnSetRandom;
            SnowZoneManager.OnInitBack -= OnInitBack;
            SnowZoneManager.OnGetFirstAward -= OnGetFirstAward;
            SandGreenManager.OnSelectHeroList -= OnSelectHeroList;
            SandGreenManager.OnRefrshLevel -= OnRefrshLevel;
            SandGreenManager.OnFightOver -= OnFightOver;
            SandGreenManager.OnSwepOver -= OnSwepOver;
            SandGreenManager.OnSetRandom -= OnSetRandom;
            SandGreenManager.OnInitBack -= OnInitBack;
            SandGreenManager.OnGetFirstAward -= OnGetFirstAward;

            _snowZoneFight.OnFightAll -= OnFightAll;
            _snowZoneCamp.OnFight -= OnFight;
            _snowZoneFight.OnBgChange -= OnBgChange;
            _snowZoneCamp.OnBgChange -= OnBgChange;
            _sandGreenFight.OnBgChange -= OnBgChange;

            UIEventListener.Get(_SandBtn).onClick -= OnClickSandTab;
            UIEventListener.Get(_SnowBtn).onClick -= OnClickSnowTab;


        }

        /// <summary>
        /// Sand is locked below the unlock level and a float tip is shown instead. Even when sand
        /// is unlocked, RefreshAllInfo can switch straight back to snow if a snow run is in
        /// progress.
        /// </summary>
        private void OnClickSandTab(GameObject go)
        {
            if (SnowZoneManager.topLevelId < HotProjectDefined.szOpenNeedLevel)
            {
                UIManager.ShowFloatTips("昆仑仙境 未解锁", 1f);
                return;
            }

            _uiType = ModeType_Sand;
            HotfixPlayerPrefsUtil.SetSnowZoneType(ModeType_Sand);
            RefreshAllInfo();
            SnowZoneManager.DispatchChangeSnowOrSand();
        }

        /// <summary>
        /// Snow has no lock, but RefreshAllInfo can still end on sand when the unlock level is
        /// reached, a sand run is active and no snow run is in progress.
        /// </summary>
        private void OnClickSnowTab(GameObject go)
        {
            _uiType = ModeType_Snow;

            HotfixPlayerPrefsUtil.SetSnowZoneType(ModeType_Snow);

            RefreshAllInfo();
            SnowZoneManager.DispatchChangeSnowOrSand();
        }

        private void OnGetFirstAward()
        {
            RefreshFirstList();
        }

        /// <summary>
        /// Runs when either manager reports back. It closes four related modules, redraws through
        /// RefreshAllInfo, then refreshes or requests the rank list.
        /// </summary>
        private void OnInitBack()
        {
            UIManager.HideModule("FightSettingPanel2", true);
            UIManager.HideModule("SnowZoneAddHeroPanel", true);
            UIManager.HideModule("SnowZoneBuffPanel", true);
            UIManager.HideModule("SnowZoneReplyPanel", true);
            RefreshAllInfo();
            if (Dalnoro.App.Rank.RankManager.HasRankListData(RankType.SNOWZONE))
            {
                RefreshRankList();
            }
            else
            {
                Dalnoro.App.Rank.RankManager.RequestRankList(RankType.SNOWZONE);
            }
        }

        /// <summary>
        /// The help text key depends only on the current mode.
        /// </summary>
        private void OnHelpClick(GameObject go)
        {
            if (_uiType == ModeType_Snow)
            {
                UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("SnowZoneDes1"));
            }
            else
            {
                UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("SandGreen"));
            }
        }

        /// <summary>
        /// Snow uses SnowZone1 for the camp, and SnowZone2 or SnowZone3 for the fight view
        /// depending on its toggle. Sand uses SandGreen1 for the camp or a set toggle, and
        /// SandGreen2 otherwise. activeSelf is checked, so the camp's own flag decides even when a
        /// parent is hidden.
        /// </summary>
        private void OnBgChange()
        {
            if (_uiType == ModeType_Snow)
            {
                if (_snowZoneCamp.gameObject.activeSelf)
                {
                    _bgLoader.Init(_bgLoader.gameObject, _uiPanel, "Dynamic/Bg", HotfixDynamicBgFixedId.SnowZone1);
                }
                else
                {
                    if (_snowZoneFight.toggle)
                    {
                        _bgLoader.Init(_bgLoader.gameObject, _uiPanel, "Dynamic/Bg", HotfixDynamicBgFixedId.SnowZone2);
                    }
                    else
                    {
                        _bgLoader.Init(_bgLoader.gameObject, _uiPanel, "Dynamic/Bg", HotfixDynamicBgFixedId.SnowZone3);
                    }
                }
            }
            else
            {
                if (_snowZoneCamp.gameObject.activeSelf)
                {
                    _bgLoader.Init(_bgLoader.gameObject, _uiPanel, "Dynamic/Bg", HotfixDynamicBgFixedId.SandGreen1);
                }
                else
                {
                    if (_sandGreenFight.toggle)
                    {
                        _bgLoader.Init(_bgLoader.gameObject, _uiPanel, "Dynamic/Bg", HotfixDynamicBgFixedId.SandGreen1);
                    }
                    else
                    {
                        _bgLoader.Init(_bgLoader.gameObject, _uiPanel, "Dynamic/Bg", HotfixDynamicBgFixedId.SandGreen2);
                    }
                }
            }
        }

        /// <summary>
        /// Storing page 0 before rebuilding makes the index differ from -1, so RefreshTab or
        /// RefreshTabSand skips the camp branches and opens the fight view. With no heroes chosen,
        /// nothing changes.
        /// </summary>
        private void OnFight()
        {
            if (_uiType == ModeType_Snow)
            {
                if (SnowZoneManager.heroList.Count > 0)
                {
                    HotfixPlayerPrefsUtil.SetSnowZoneIndex(0);
                    RefreshTab();
                }
            }
            else
            {
                if (SandGreenManager.heroList.Count > 0)
                {
                    HotfixPlayerPrefsUtil.SetSandGreenIndex(0);
                    RefreshTabSand();
                }
            }


        }

        /// <summary>
        /// Fight-all, sweep and level-refresh events redraw the whole current mode, including
        /// titles, tabs and the rank list.
        /// </summary>
        private void OnFightAll()
        {

            InitPanel();
        }

        /// <summary>
        /// Only buffs are redrawn; the mode and the page stay as they are.
        /// </summary>
        private void OnSetRandom(byte obj)
        {
            RefreshBuff();
        }

        private void OnSwepOver()
        {
            InitPanel();
        }

        /// <summary>
        /// Only SNOWZONE results are drawn; other rank types are ignored.
        /// </summary>
        private void OnRankListBack(RankType type)
        {
            if (type == RankType.SNOWZONE)
            {
                RefreshRankList();
            }
        }

        /// <summary>
        /// Redraws buffs and first lists but leaves the current page and mode unchanged.
        /// </summary>
        private void OnFightOver()
        {
            RefreshBuff();
            RefreshFirstList();
        }

        private void OnRefrshLevel()
        {
            InitPanel();
        }

        /// <summary>
        /// Hero selection can change whether the camp or the fight view applies, so only the
        /// current mode's view choice is rebuilt.
        /// </summary>
        private void OnSelectHeroList()
        {
            if (_uiType == ModeType_Snow)
            {
                RefreshTab();
            }
            else
            {
                RefreshTabSand();
            }
        }


        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }
    }
}

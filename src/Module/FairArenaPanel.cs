/*
 * Top-level arena panel that owns three hotfix sub-groups (info, score steps and match) and a
 * dynamic background. Each Init loads the background, calls PrefsManager.SetFuncClick(101) and
 * then refreshes. The refresh closes the panel if the mode is not open. Otherwise it initializes
 * the groups when the manager already holds arena info, or requests that info. The OnInitInfoBack
 * handler attached in OnEnable initializes the groups once the reply arrives.
 */
using Dalnoro.App.FairArena;
using Dalnoro.App.Loader;
using Dalnoro.App.Prefs;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FairArenaPanel : IGameHotFixPanelInterface
    {
        private FairArenaInfoGroup _infoGroup;
        private FairArenaScoreStepGroup _scoreStepGroup;
        private FairArenaMatchGroup _matchGroup;
        private GameObject _helpButton;
        private UIDynamicLoader _bgDynamic;
        public override void Awake()
        {
            maskClickClose = false;
            // Each child follows the same steps: add a HotfixItem, bind the class by type name
            // only if nothing is bound yet, then cast. A different bound type would make the cast
            // give null.
            HotfixItem hotfixItem = transform.Find("Info").AddComponent<HotfixItem>();
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(FairArenaInfoGroup).Name);
            }
            _infoGroup = hotfixItem.panel as FairArenaInfoGroup;

            hotfixItem = transform.Find("ScoreStep").AddComponent<HotfixItem>();
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(FairArenaScoreStepGroup).Name);
            }
            _scoreStepGroup = hotfixItem.panel as FairArenaScoreStepGroup;

            hotfixItem = transform.Find("Match").AddComponent<HotfixItem>();
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(FairArenaMatchGroup).Name);
            }
            _matchGroup = hotfixItem.panel as FairArenaMatchGroup;
            _bgDynamic = transform.AddComponent<UIDynamicLoader>();
            _helpButton = transform.Find("Title/HelpButton").gameObject;
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            _bgDynamic.Init("Dynamic/Bg", DynamicBgFixedId.HeroMain);
            RefreshUI();
            PrefsManager.SetFuncClick(101);
        }
        private void RefreshUI()
        {
            // When the mode is closed, the panel hides itself and returns without touching the
            // groups.
            if (!FairArenaManager.IsOpen(true))
            {
                UIManager.HideModule(HotfixUIModuleName.FairArenaPanel, true);
                return;
            }
            if (FairArenaManager.isGetInfo)
            {
                _infoGroup.Init();
                _scoreStepGroup.Init();
                _matchGroup.Init();
            }
            else
            {
                // The groups stay uninitialized until OnInitInfoBack runs with the reply.
                FairArenaManager.ReqInit();
            }
        }

        public override void OnClose(GameObject button = null)
        {
        }
        public override void OnDestory()
        {
        }
        public override void OnDisable()
        {
            FairArenaManager.OnInitInfoBack -= OnInitInfoBack;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
        }
        public override void OnEnable()
        {
            FairArenaManager.OnInitInfoBack += OnInitInfoBack;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
        }
        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("FairArena"));
        }
        private void OnInitInfoBack()
        {
            _infoGroup.Init();
            _scoreStepGroup.Init();
            _matchGroup.Init();
        }

        public override void Start()
        {
        }
    }
}

/*
 * Main gear level screen: Awake attaches hotfix controllers for the kits, skill, room and game
 * sections to child objects and hands them their prefab templates. Init fetches the current level
 * and closes the panel if there is none. RefreshUI either fills every section, when the gear
 * manager is initialised, or requests initialisation and waits for OnInitBack to run it again.
 * Closing during an action asks for confirmation, then clears the game section, hides the panel
 * and ends the fight.
 */
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.App.Gear;
using Dalnoro.App.UI;
using Dalnoro.Enums;

namespace Dalnoro.Module
{
	public class GearMainPanel : IGameHotFixPanelInterface
	{
		private UILabel _nameLabel;
		private UILabel _desLabel;
		private GearMainKitsGroup _kitsGroup;
		private GearMainSkillGroup _skillGroup;
		private GearMainRoomGroup _roomGroup;
		private GearMainGameGroup _gameGroup;
		private GameObject _closeButton;
		private GameObject _helpButton;

		private GearLevelDefinition _levelDef;

		private Dalnoro.Mount.PrefabMount _mount;
		private Dalnoro.App.Loader.UIDynamicLoader _uIDynamicLoader;//背景动态加载

		/// <summary>
		/// Each section is created by adding a HotfixItem to its child and resolving the controller
		/// by type name, and templates are assigned right after, before any section's Init can run.
		/// </summary>
		public override void Awake()
		{
            maskClickClose = false;
            _mount = transform.GetComponent<PrefabMount>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            var hi = transform.Find("Kits").AddComponent<HotfixItem>();
            hi.InitWithHotfixName(typeof(GearMainKitsGroup).Name);
            _kitsGroup = hi.panel as GearMainKitsGroup;
            _kitsGroup.GearMainKitsItem = _mount.GetGameObject("GearMainKitsItem");
            hi = transform.Find("Skill").AddComponent<HotfixItem>();
            hi.InitWithHotfixName(typeof(GearMainSkillGroup).Name);
            _skillGroup = hi.panel as GearMainSkillGroup;
            _skillGroup.GearMainSkillItem = _mount.GetGameObject("GearMainSkillItem");
            hi = transform.Find("Room").AddComponent<HotfixItem>();
            hi.InitWithHotfixName(typeof(GearMainRoomGroup).Name);
            _roomGroup = hi.panel as GearMainRoomGroup;
            hi = transform.Find("Game").AddComponent<HotfixItem>();
            hi.InitWithHotfixName(typeof(GearMainGameGroup).Name);
            _gameGroup = hi.panel as GearMainGameGroup;
            _gameGroup.GearMainItem = _mount.GetGameObject("GearMainItem");
            _gameGroup.texMount = transform.GetComponent<TextureMount>();
            _gameGroup.GearMainArrow = _mount.GetGameObject("GearMainArrow");

            _closeButton = transform.Find("Title/CloseButton").gameObject;
            _helpButton = transform.Find("Title/HelpButton").gameObject;
            var panel = transform.Find("Title").GetComponent<UIPanel>();
            if(panel != null)
            {
                // Raises the Title panel's draw order so the close and help buttons stay above the
                // sections.
                panel.addOrder = 4;
            }
            _uIDynamicLoader = this.gameObject.AddComponent<Dalnoro.App.Loader.UIDynamicLoader>();
        }

        /// <summary>
        /// Always reloads the current level from GearManager rather than using obj.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _levelDef = GearManager.GetNowLevelDef();
            if (_levelDef == null)
            {
                UIManager.HideModule(HotfixUIModuleName.GearMainPanel, true);
                return;
            }
            RefreshUI();
        }

        /// <summary>
        /// CheckSave runs before the sections initialise, so the kits and game sections read state
        /// after that check.
        /// </summary>
        private void RefreshUI()
        {
            _uIDynamicLoader.Init("Dynamic/Bg", _levelDef.bgResource, false);
            _nameLabel.text = _levelDef.name;
            _desLabel.text = _levelDef.levelDes;
            if (GearManager.isInit)
            {
                GearManager.CheckSave();
                _kitsGroup.Init(_levelDef);
                _skillGroup.Init(_levelDef);
                _roomGroup.Init();
                _gameGroup.Init(_levelDef);
            }
            else
            {
                // The sections stay empty until the manager answers and OnInitBack calls RefreshUI
                // again.
                GearManager.ReqInit();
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
            UIEventListener.Get(_closeButton).onClick -= OnCloseClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            GearManager.OnInitBack -= OnInitBack;
            GearManager.OnLevelOver -= OnLevelOver;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_closeButton).onClick += OnCloseClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            GearManager.OnInitBack += OnInitBack;
            GearManager.OnLevelOver += OnLevelOver;
        }

        /// <summary>
        /// Rebuilds only the game section when a level ends, leaving kits, skills and room as they
        /// were.
        /// </summary>
        private void OnLevelOver()
        {
            if(_levelDef != null)
            {
                _gameGroup.Init(_levelDef);
            }
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("Gear"));
        }


        /// <summary>
        /// A null level in the reply leaves the panel unchanged.
        /// </summary>
        private void OnInitBack()
        {
            var levelDef = GearManager.GetNowLevelDef();
            if (levelDef != null)
            {
                _levelDef = levelDef;
                RefreshUI();
            }
        }

        /// <summary>
        /// An index above zero means an action is under way, so closing goes through a confirmation
        /// that also calls GearFightManager.ToOver; otherwise the game section is cleared and the
        /// panel is hidden at once.
        /// </summary>
        private void OnCloseClick(GameObject go)
        {
            if (GearFightManager.index > 0)
            {
                //行动中,确认关闭?
                Dalnoro.App.UI.UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("行动中,关闭面板将无法结算,是否关闭"), (o) => {
                    if (this._gameGroup != null)
                    {
                        this._gameGroup.ClearAll();
                    }
                    UIManager.HideModule(HotfixUIModuleName.GearMainPanel, true);
                    GearFightManager.ToOver();
                });
                return;
            }
            if(this._gameGroup != null)
            {
                this._gameGroup.ClearAll();
            }
            UIManager.HideModule(HotfixUIModuleName.GearMainPanel, true);
        }

        public override void Start()
        {

        }

    }
}

/*
 * Hosts the Ancient Wars main screen and wires its sub-groups: battlefield, map, log, sign-up and
 * tasks. Awake binds each group's hotfix script to its child object, gives the log and task groups
 * their row prefabs before configuring their scroll views, and adds the resource bar. Init closes
 * the screen when no camp is open or it is outside the open time; otherwise it shows the
 * battlefield for the open camp, or for a boss's camp when given a boss, fetching camp data first
 * if the manager has none. The battlefield and the map take turns on screen through callbacks set
 * while the panel is enabled.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.App.AncientWars;
using System.Collections.Generic;
using Dalnoro.App.Utils;
using Dalnoro.App.Prefs;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class AncientWarsPanel : IGameHotFixPanelInterface
    {
        private PrefabMount _prefabMount;
        private GameObject _helpButton;
        private GameObject _resContainer;
        AncientWarsBattlefieldGroup _battlefieldGroup;
        AncientWarsLogGroup _logGroup;
        AncientWarsSignGroup _signGroup;
        AncientWarsTaskGroup _taskGroup;
        AncientWarsMapGroup _mapGroup;
        UIDynamicLoader _bg;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();
            _helpButton = transform.Find("Title/HelpButton").gameObject;
            _resContainer = transform.Find("Title/ResBar").gameObject;
            HotfixItem hotfixItem = transform.Find("LogGroup").AddComponent<HotfixItem>();
            // Each group's script is bound by its class name and then read back from the
            // HotfixItem to call it directly.
            hotfixItem.InitWithHotfixName(typeof(AncientWarsLogGroup).Name);

            _logGroup = hotfixItem.panel as AncientWarsLogGroup;
            // The row prefab is assigned before SetSv, which configures the scroll view with it;
            // the task group follows the same order.
            _logGroup.AncientWarsLogItem = _prefabMount.GetGameObject("AncientWarsLogItem");
            _logGroup.SetSv();
            hotfixItem = transform.Find("SignGroup").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(AncientWarsSignGroup).Name);
            _signGroup = hotfixItem.panel as AncientWarsSignGroup;

            hotfixItem = transform.Find("BattlefieldGroup").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(AncientWarsBattlefieldGroup).Name);
            _battlefieldGroup = hotfixItem.panel as AncientWarsBattlefieldGroup;

            hotfixItem = transform.Find("TaskGroup").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(AncientWarsTaskGroup).Name);
            _taskGroup = hotfixItem.panel as AncientWarsTaskGroup;
            _taskGroup.AncientWarsTaskItem = _prefabMount.GetGameObject("AncientWarsTaskItem");
            _taskGroup.SetSv();
            hotfixItem = transform.Find("MapGroup").AddComponent<HotfixItem>();
            hotfixItem.InitWithHotfixName(typeof(AncientWarsMapGroup).Name);
            _mapGroup = hotfixItem.panel as AncientWarsMapGroup;
            _bg = transform.AddComponent<UIDynamicLoader>();
            // The resource bar shows the two listed item ids and is parented to the title's ResBar
            // object.
            AddBar(HotfixItemFixedId.AncientWarsChart1, HotfixItemFixedId.AncientWarsChart2);
        }

        private void AddBar(params uint[] ids)
        {
            List<ResourcesBarItemInfo> barlist = ComponentUtil.CreateResourceBar(ids);
            ResourcesToolBarInfo barInfo = new ResourcesToolBarInfo();
            barInfo.parent = _resContainer;
            barInfo.infoList = barlist;
            UIManager.ShowWidget("ResourcesToolBar", HotfixUIModuleName.AncientWarsPanel + "ResourcesToolBar", barInfo);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            PrefsManager.SetFuncClick(104, true);
            _bg.Init("Dynamic/Bg", HotfixDynamicBgFixedId.AncientWars);
            // Every Init starts on the battlefield view with the map hidden.
            _battlefieldGroup.gameObject.SetActive(true);
            _mapGroup.gameObject.SetActive(false);
            int campIndex;
            byte camp = AncientWarsManager.GetCampNew(out campIndex);
            // A camp of 0 or a closed event closes the panel at once after a tip; none of the
            // groups below are initialised then.
            if (camp == 0 || !AncientWarsManager.IsOpenTime())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未开启"), 1f);
                UIManager.HideModule(HotfixUIModuleName.AncientWarsPanel);
                return;
            }
            AncientWarsBossInfo bossInfo = obj as AncientWarsBossInfo;
            // A boss argument overrides the open camp, so the battlefield opens on that boss's
            // camp.
            if(bossInfo != null)
            {
                camp = bossInfo.camp;
            }
            if (AncientWarsManager.isGetInfo)
            {
                _battlefieldGroup.Init(AncientWarsManager.GetCampInfo(camp));
            }
            else
            {
                // Without camp data yet, the camp is kept on the battlefield group so OnInitBack
                // can initialise it once the manager's data arrives.
                _battlefieldGroup.camp = camp;
                AncientWarsManager.InitInfo();
            }
            _signGroup.Init();
            _logGroup.Init();
            _taskGroup.Init();

            // The boss panel is opened last, above the battlefield that was just set up.
            if(bossInfo != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.AncientWarsBossPanel, bossInfo);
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
            // Callbacks are cleared on disable so a hidden panel does not switch views or react to
            // the manager's init reply.
            _battlefieldGroup.OnMapClickBack = null;
            _mapGroup.OnClickBack = null;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            AncientWarsManager.OnInitBack -= OnInitBack;
        }

        public override void OnEnable()
        {
            _battlefieldGroup.OnMapClickBack = OnMapClickBack;
            _mapGroup.OnClickBack = OnClickBack;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            AncientWarsManager.OnInitBack += OnInitBack;
        }

        private void OnInitBack()
        {
            // Camp 0 means the map is showing, so the reply does not reinitialise the battlefield.
            if(_battlefieldGroup.camp != 0)
            {
                _battlefieldGroup.Init(AncientWarsManager.GetCampInfo(_battlefieldGroup.camp));
            }
        }

        private void OnHelpClick(GameObject go)
        {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("AncientWar"));
        }
        
        private void OnMapClickBack()
        {
            _battlefieldGroup.gameObject.SetActive(false);
            _mapGroup.gameObject.SetActive(true);
            // Clearing the camp stops a later OnInitBack from rebuilding the hidden battlefield.
            _battlefieldGroup.camp = 0;
            _mapGroup.Init();
        }

        private void OnClickBack(byte camp)
        {
            int campIndex;
            byte openCamp = AncientWarsManager.GetCampNew(out campIndex);
            if (camp != 0)
            {
                // Only camps up to the open camp can be entered: with open camp 3, choosing 2
                // opens its battlefield and choosing 4 shows the not-open tip; camp 0 does
                // nothing.
                if (camp <= openCamp)
                {
                    _battlefieldGroup.gameObject.SetActive(true);
                    _mapGroup.gameObject.SetActive(false);
                    _battlefieldGroup.Init(AncientWarsManager.GetCampInfo(camp));
                }
                else
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("未开启"), 1f);
                }
            }
        }

        public override void Start()
        {
        }
    }
}

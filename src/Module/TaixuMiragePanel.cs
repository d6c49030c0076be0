/*
 * Drives the main Taixu Mirage screen: a set of building items, a mine item, three resource bars,
 * and buttons for fighting, help and the statistics log. Awake wraps each scene child in a
 * HotfixItem that hosts its hotfix class, and keeps the resulting objects. Init then fills them
 * from TaixuMirageManager, asking the manager to initialise first when it holds no info. While
 * enabled, the panel listens to manager events and redraws only what each event touches: the bars
 * after a level-up of buildings 1 to 3, the fight red point after fight events, and everything
 * after the manager's init callback.
 */
using System.Collections.Generic;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.App.Utils;
using Dalnoro.Enums;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.Guide;
using Dalnoro.App.Award;

namespace Dalnoro.Module {
    public class TaixuMiragePanel : IGameHotFixPanelInterface {

        GameObject _helpButton;

        GameObject _fightBtn;

        GameObject _resourceObj;

        List<TaixuMirageBuildItem> taixuMirageBuildItems;

        GameObject[] _leftBgs;

        UITexture _testTexture;

        TaixuMirageResource _resource1;
        TaixuMirageResource _resource2;
        TaixuMirageResource _resource3;
        TaixuMirageBuildMineItem mineItem;

        GameObject logButton;

        GameObject _fightButtonRed;



        public override void Awake() {
            maskClickClose = false;


            _fightBtn = transform.Find("Buildings/FightButton").gameObject;
            _fightButtonRed = transform.Find("Buildings/FightButton/RedPoint").gameObject;
            taixuMirageBuildItems = new List<TaixuMirageBuildItem>();
            var buildsParent = transform.Find("Buildings/GameObject");
            // Building slots are taken in child order. ShowBuildingsInfo gives the child at index
            // i the building id i + 1, so reordering the children changes which building each slot
            // shows.
            for (int i = 0; i < buildsParent.childCount; i++) {
                var hotfixItem = buildsParent.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof(TaixuMirageBuildItem).Name);
                var item = hotfixItem.panel as TaixuMirageBuildItem;
                taixuMirageBuildItems.Add(item);
            }

            _resourceObj = transform.Find("Resource").gameObject;
            var hotfixItem1 = _resourceObj.transform.Find("Reource1").AddComponent<HotfixItem>();
            hotfixItem1.InitWithHotfixName(typeof(TaixuMirageResource).Name);
            _resource1 = hotfixItem1.panel as TaixuMirageResource;
            var hotfixItem2 = _resourceObj.transform.Find("Reource2").AddComponent<HotfixItem>();
            hotfixItem2.InitWithHotfixName(typeof(TaixuMirageResource).Name);
            _resource2 = hotfixItem2.panel as TaixuMirageResource;
            var hotfixItem3 = _resourceObj.transform.Find("Reource3").AddComponent<HotfixItem>();
            hotfixItem3.InitWithHotfixName(typeof(TaixuMirageResource).Name);
            _resource3 = hotfixItem3.panel as TaixuMirageResource;

            _helpButton = transform.Find("Title/HelpButton").gameObject;

            var mineHotfixItem = transform.Find("Buildings/Mine").AddComponent<HotfixItem>();
            mineHotfixItem.InitWithHotfixName(typeof(TaixuMirageBuildMineItem).Name);

            mineItem = mineHotfixItem.panel as TaixuMirageBuildMineItem;

            logButton = transform.Find("LogButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false) {
            // The manager is initialised only when its info list is empty. If the data arrives
            // later, OnInfoInitBack reaches OnManagerInitCallback, which redraws the buildings and
            // the bars.
            if (TaixuMirageManager.infoList.Count == 0) {
                TaixuMirageManager.Init();
            }
            AddBar();
            ShowBuildingsInfo();
            mineItem.Init();
        }

        /// <summary>
        /// Each bar gets an item id, a building whose level definition caps that item, and a
        /// building whose level definition gives its per-minute rate (see
        /// TaixuMirageResource.RefreshUI). Building 2 is the cap source for all three bars. The
        /// SoulSand bar takes its rate from building 1, and the other two bars take theirs from
        /// building 3.
        /// </summary>
        public void AddBar() {
            var bIfno2 = TaixuMirageManager.GetBuildInfoById(2);
            var bIfno1 = TaixuMirageManager.GetBuildInfoById(1);
            var bIfno3 = TaixuMirageManager.GetBuildInfoById(3);
            _resource1.Init(HotfixItemFixedId.SevenStone, bIfno2, bIfno3);
            _resource2.Init(HotfixItemFixedId.SoulSand, bIfno2, bIfno1);
            _resource3.Init(HotfixItemFixedId.Wood, bIfno2, bIfno3);
        }

        void ShowBuildingsInfo() {
            for (int i = 0; i < taixuMirageBuildItems.Count; i++) {
                var buildInfo = TaixuMirageManager.GetBuildInfoById((uint)i + 1);
                taixuMirageBuildItems[i].Init((uint)i + 1, buildInfo);
            }
            // The fight button's red point is lit while at least one move point remains.
            // OnFightFinish and OnFightMove repeat the same check.
            _fightButtonRed.gameObject.SetActive(TaixuMirageManager.movePonit > 0);
        }

        public override void OnEnable() {
            UIEventListener.Get(_fightBtn).onClick += OnClickFight;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            UIEventListener.Get(logButton).onClick += OnClickLog;

            TaixuMirageManager.OnInfoInitBack += OnManagerInitCallback;
            // Automatic collection runs only while the panel is enabled. StopAutomaticGet in
            // OnDisable is its counterpart, so the two calls must stay paired.
            TaixuMirageManager.SetAutomaticGet(0.1f);
            TaixuMirageManager.OnBuildLevelUp += OnBuildLevelUp;
            TaixuMirageManager.OnFightFinish += OnFightFinish;
            TaixuMirageManager.OnFightMove += OnFightMove;
        }



        public override void OnDisable() {
            UIEventListener.Get(_fightBtn).onClick -= OnClickFight;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            UIEventListener.Get(logButton).onClick -= OnClickLog;

            TaixuMirageManager.OnInfoInitBack -= OnManagerInitCallback;
            TaixuMirageManager.StopAutomaticGet();
            TaixuMirageManager.OnBuildLevelUp -= OnBuildLevelUp;
            TaixuMirageManager.OnFightFinish -= OnFightFinish;
            TaixuMirageManager.OnFightMove -= OnFightMove;
        }

        void OnFightFinish() {
            _fightButtonRed.gameObject.SetActive(TaixuMirageManager.movePonit > 0);
        }

        /// <summary>
        /// The payload is ignored; refreshing the move-point red point is all this event needs.
        /// </summary>
        void OnFightMove(object obj) {
            OnFightFinish();
        }

        
        void OnClickLog(GameObject go) {
            UIManager.ShowModule(HotfixUIModuleName.TaixuMirageStaticsPanel);
        }

        void OnBuildLevelUp(uint id) {
            // Only buildings 1, 2 and 3 feed the bars, as cap or rate source in AddBar, so
            // level-ups of other buildings leave the bars alone.
            if(2 == id || 1 == id || 3 == id) {
                AddBar();
            }
        }

        void OnHelpClick(GameObject go) {
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("MirageHelp"));
        }

        public override void OnClose(GameObject button = null) {
        }

        public override void Start() {
        }

        public override void OnDestory() {
        }


        public void OnClickFight(GameObject btn) {
            // SetGuide runs before isGuide is read. When guide mode is on and function guide 538
            // is running, an alert is shown. On confirm, the fight panel opens with argument 1 and
            // the guide award is exchanged, and the method returns without ending the guide. When
            // guide mode is on without that step, the guide is ended and the award exchanged here,
            // and the select panel then opens as usual.
            TaixuMirageManager.SetGuide();
            if (TaixuMirageManager.isGuide) {
                if(GuideManager.isGuiding && GuideManager.currentFuncGuide != null && GuideManager.currentFuncGuide.id == 538) {
                    string message = LangDefined.GetText("即将进入引导关卡,过程中不消耗行动点数");
                    UIManager.ShowAlert("DefaultAlertPanel", message, (obj) => {
                        UIManager.ShowModule(HotfixUIModuleName.TaixuMirageFightPanel, 1);
                        AwardManager.Exchange(HotProjectDefined.taixuGuideAwardId, 1);
                    }, null);
                    return;
                }
                TaixuMirageManager.SetGuideEnd();
                AwardManager.Exchange(HotProjectDefined.taixuGuideAwardId, 1);
            }
            UIManager.ShowModule(HotfixUIModuleName.TaixuMirageFightSelectPanel);
        }


        public void OnManagerInitCallback() {
            ShowBuildingsInfo();
            AddBar();
        }
    }
}

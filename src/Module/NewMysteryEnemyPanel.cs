/*
 * Shows the waves of the current append stage and starts its fight. Awake adds a
 * HotfixCurrencyLoopScrollView to the bottom scroll view, sized from the grid cells and using the
 * wave item prefab. Init looks up the definition for NewMysteryAppendManager.Data.Id and passes
 * one entry per level id, each with a 1-based index. The fight button opens FightSettingPanel2,
 * whose callback enters the fight through the manager. The panel hides itself when the manager
 * raises OnFightOver. OnEnable and OnDisable add and remove these handlers as a pair.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Fight;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class NewMysteryEnemyPanel : IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView _waveSv;
        private PrefabMount _perfabMount;
        private GameObject _newMysteryEnemyWaveItem;
        private UIScrollView _bottomSv;
        private UIGrid _scrollViewGrid;
        private GameObject _Btn;
        private void GenAwake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _newMysteryEnemyWaveItem = _perfabMount.GetGameObject("NewMysteryEnemyWaveItem");
            _bottomSv = transform.Find("Bottom/Scroll View").GetComponent<UIScrollView>();
            _scrollViewGrid = transform.Find("Bottom/Scroll View/Grid").GetComponent<UIGrid>();
            _Btn = transform.Find("_Btn").gameObject;
        }

        public override void Awake()
        {
            // Turns off closing by a click on the mask, so the panel stays open until the fight
            // ends or another path hides it.
            this.maskClickClose = false;
            GenAwake();
            // The loop scroll view is added at runtime on the existing scroll view object, and it
            // takes its cell size from the grid placed in the prefab.
            _waveSv = _bottomSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            _waveSv.ConfigScrollView(_newMysteryEnemyWaveItem, ArrangeDirection.VERTICAL, _scrollViewGrid.cellWidth, _scrollViewGrid.cellHeight);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            uint id = NewMysteryAppendManager.Data.Id;
            NewMysteryAppendDefintion def = NewMysteryAppendDefined.GetInstance().GetDef(id);
            List<HotfixCurrencyLoopBaseInfo> infos = new List<HotfixCurrencyLoopBaseInfo>();
            // The index is increased before it is stored, so the waves for level ids [a, b, c] get
            // indices 1, 2 and 3, which the wave item shows as its label.
            int index = 0;
            foreach (uint levelId in def.levelId)
            {
                index++;
                HotfixCurrencyLoopBaseInfo waveInfo = new HotfixCurrencyLoopBaseInfo();
                // uid carries the level id that the wave item stores and later uses to find the
                // level definition and the server state.
                waveInfo.uid = levelId;
                waveInfo.hotfixExtendedDict = new Dictionary<string, object>();
                waveInfo.hotfixExtendedDict["index"] = index;
                infos.Add(waveInfo);
            }

            _waveSv.Init(infos);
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
            // Each handler added here is removed in OnDisable, so repeated enable and disable
            // cycles do not stack duplicate handlers.
            NewMysteryAppendManager.OnFightOver += OnFightEnd;
            UIEventListener.Get(_Btn).onClick += OnClickFight;
        }
        public override void OnDisable(){
            NewMysteryAppendManager.OnFightOver -= OnFightEnd;
            UIEventListener.Get(_Btn).onClick -= OnClickFight;
        }

        void OnClickFight(GameObject go)
        {
            // These settings go to FightSettingPanel2, and goCallBack receives the FightParam back
            // when the player confirms.
            FightParam param = new FightParam();
            param.fightWayType = 109;
            param.showEnemy = false;
            param.goLabelDes = LangDefined.GetText("战斗");
            param.goCallBack = EnterFight;
            param.isSaveMode = false;
            UIManager.ShowModule("FightSettingPanel2", param);
        }

        private void EnterFight(FightParam obj)
        {
            // Only the skip-fight choice from the settings panel is forwarded to the manager.
            NewMysteryAppendManager.EnterFight(obj.isSkipFight);
        }
        private void OnFightEnd()
        {
            // The panel closes itself when the fight is over, so it is rebuilt through Init the
            // next time it opens.
            UIManager.HideModule(HotfixUIModuleName.NewMysteryEnemyPanel);
        }
    }
}

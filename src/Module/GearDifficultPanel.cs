/*
 * Lets the player pick a gear difficulty and confirm it. The static id holds the current choice
 * and is read by each GearDifficultItem to place its marker. Init sets id from
 * GearManager.difficultId and lists every entry of the difficulty list, each under "def". Clicking
 * a row changes id and refreshes all rows. OK sends id through GearManager.ReqDifficultSelect and
 * hides the panel.
 */
using System.Collections.Generic;
using Dalnoro.App.UI;
using Dalnoro.App.Gear;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public  class GearDifficultPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// 当前选择难度
        /// </summary>
        public static uint id;

        private GameObject _okButton;
        private HotfixCurrencyLoopScrollView _svList;
        private PrefabMount _prefabMount;

        #region 基本方法

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _okButton = transform.Find("OkButton").gameObject;
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();

            var item = _prefabMount.GetGameObject("GearDifficultItem");
            _svList.ConfigScrollView(item, ArrangeDirection.VERTICAL, 110, 110);
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Each open starts again from the difficulty held by GearManager, which drops any
            // choice that was not confirmed.
            id = GearManager.difficultId;

            var list = GearDefined.GetInstance().difficultList;
            var infoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < list.Count; i++)
            {
                var baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                baseInfo.hotfixExtendedDict["def"] = list[i];
                infoList.Add(baseInfo);
            }

            _svList.Init(infoList, -1);
        }
        public override void OnClose(GameObject button = null)
        {

        }
        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
            _svList.OnItemSelectEvent -= OnItemSelectEvent;
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_okButton).onClick += OnOkClick;
            _svList.OnItemSelectEvent += OnItemSelectEvent;
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            // Only rows whose panel is a GearDifficultItem are handled, and other selections are
            // ignored.
            if (item != null && item.panel is GearDifficultItem difficultItem)
            {
                // All rows are redrawn only when the choice actually changes, so the old marker
                // turns off and the new one turns on.
                if (id != difficultItem.id)
                {
                    id = difficultItem.id;
                    _svList.UpdateAllItem();
                }
            }
        }

        private void OnOkClick(GameObject go)
        {
            // An id of 0 means no choice, and a row without a definition also reports 0. The panel
            // then stays open with a tip.
            if (id == 0)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("您未选择难度!"));
                return;
            }

            // The request is sent before the panel hides, using the id as it stands at the click.
            GearManager.ReqDifficultSelect(id);
            UIManager.HideModule(HotfixUIModuleName.GearDifficultPanel);
        }

        public override void Start()
        {

        }
        #endregion
    }
}

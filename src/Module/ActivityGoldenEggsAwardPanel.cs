/*
 * Shows the reward list for GoldenEggs and LoveGift activities. Awake configures a vertical loop
 * scroll view whose cell is the "ActivityGoldenEggsAwardItem" prefab, bound to the hotfix item of
 * the same name. Init rebuilds the row list only when a different ActivityInfo object arrives.
 * Each qualifying child's getList.list is wrapped in a row under the key "geDef", which
 * ActivityGoldenEggsAwardItem.Init reads. The scroll view is re-initialized on every Init call.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityGoldenEggsAwardPanel : IGameHotFixPanelInterface
    {
        UILabel _desLabel;
        ActivityInfo _activityInfo;
        HotfixCurrencyLoopScrollView _scrollView;
        PrefabMount _prefabMount;
        List<HotfixCurrencyLoopBaseInfo> _list = new List<HotfixCurrencyLoopBaseInfo>();

        public override void Awake()
        {
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();

            _scrollView = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            var item = _prefabMount.GetGameObject("ActivityGoldenEggsAwardItem").gameObject;
            // The hotfix name must match the item class name so each cell runs
            // ActivityGoldenEggsAwardItem.
            item.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = "ActivityGoldenEggsAwardItem";
            _scrollView.ConfigScrollView(item, ArrangeDirection.Vertical, 115, 115, 0, 7, false);
            _scrollView.immediatelyNum = 21;
            _scrollView.isImmediately = true;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            var info = obj as ActivityInfo;
            // This compares references: passing the same ActivityInfo object again keeps the
            // cached rows and does not re-read the definition.
            if (_activityInfo != info)
            {
                _activityInfo = info;
                _desLabel.text = _activityInfo.definition.des;
                _list.Clear();
                if (_activityInfo.definition.type == HotfixActivityType.GoldenEggs)
                {
                    for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
                    {
                        var tempDef = _activityInfo.definition.childList[i] as ActivityGoldenEggsDefinition;
                        // For GoldenEggs, only children whose type equals 3 become rows.
                        if (tempDef != null && tempDef.type == 3)
                        {
                            HotfixCurrencyLoopBaseInfo tempInfo = new HotfixCurrencyLoopBaseInfo();
                            tempInfo.hotfixExtendedDict = new Dictionary<string, object>();
                            // The "geDef" key must match the key read in
                            // ActivityGoldenEggsAwardItem.Init.
                            tempInfo.hotfixExtendedDict["geDef"] = tempDef.getList.list;
                            _list.Add(tempInfo);
                        }
                    }
                }
                else if (_activityInfo.definition.type == HotfixActivityType.LoveGift)
                {
                    for (int i = 0; i < _activityInfo.definition.childList.Count; i++)
                    {
                        var tempDef = _activityInfo.definition.childList[i] as ActivityLoveGiftDefinition;
                        // For LoveGift, every child except those in group 1 becomes a row.
                        if (tempDef != null && tempDef.group != 1 )
                        {
                            HotfixCurrencyLoopBaseInfo tempInfo = new HotfixCurrencyLoopBaseInfo();
                            tempInfo.hotfixExtendedDict = new Dictionary<string, object>();
                            tempInfo.hotfixExtendedDict["geDef"] = tempDef.getList.list;
                            _list.Add(tempInfo);
                        }
                    }
                }
            }

           // This runs even when the rows were cached, so reopening with the same activity still
           // refills the view.
           _scrollView.Init(_list);
        }

        #region BaseFunction

        public override void OnClose(GameObject button = null)
        {
        }

        /// 析构,放入对象池前执行
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {

        }

        /// <summary>
        /// 直接显示脚本前开始
        /// </summary>
        public override void Start()
        {
        }
        #endregion
    }
}

/*
 * Extends the business panel with a batch-buy group and a static reference to the enabled panel.
 * Awake attaches a DeadlyTrainBusinessBatchBuyGroup hotfix component to a "BatchBuyGroup" child if
 * there is one. Init sets the drop type to 0 before the replaced Init runs and then refreshes that
 * group. OnEnable subscribes to HotDeadlyTrainManager.OnBuyBusinessComplete and records the panel
 * in _panel. OnDisable unsubscribes, clears the isNew flag on that type's entries, empties the
 * shared selection and clears _panel, so a purchase only re-runs Init while the panel is enabled.
 */
using Dalnoro.App.Property;
using Dalnoro.Enums;
using Dalnoro.Defined;
using wxb;
using UnityEngine;
using Dalnoro.Util;
using Dalnoro.App.UI;
using Dalnoro.App.Pet;
using Dalnoro.App.Notify;
using Dalnoro.App.DeadlyTrain;
using Dalnoro.Mount;
using Dalnoro.Module;
using DeadlyTrainDefinition = Dalnoro.Defined.DeadlyTrainDefinition;

namespace Dalnoro.Hotfix
{
    [ReplaceType(typeof(DeadlyTrainBusinessPanel))]
    [AutoInitAndRelease]
    internal partial class HotDeadlyTrainBusinessPanel
    {
        /// <summary>
        /// Static, so only one panel is tracked: the most recently enabled one.
        /// </summary>
        private static DeadlyTrainBusinessPanel _panel;

        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnEnable;
        private static wxb.Hotfix __Hotfix_OnDisable;
        
        [ReplaceFunction]
        public static void Awake(DeadlyTrainBusinessPanel source)
        {
            __Hotfix_Awake.Invoke(source);
            
            var batchBuyGroup = source.transform.Find("BatchBuyGroup");
            if (batchBuyGroup != null)
            {
                App.Util.HotfixUIUtil.AddHotfixItemComponent<DeadlyTrainBusinessBatchBuyGroup>(batchBuyGroup);
            }
        }
        [ReplaceFunction]
        public static void Init(DeadlyTrainBusinessPanel source, object obj = null, bool isResume = false)
        {
            // The type is set before the replaced Init so that Init reads drop type 0.
            ClassPrivateTool.SetPrivateField(source, "type", new DeadlyTrainDropType(0));
            __Hotfix_Init.Invoke(source, obj, isResume);
            var batchBuyGroup = source.transform.Find("BatchBuyGroup");
            if (batchBuyGroup != null)
            {
                (batchBuyGroup.GetComponent<HotfixItem>().panel as DeadlyTrainBusinessBatchBuyGroup).RefreshUI();
            }
        }
        
        // 小红点的通用逻辑
        private static void AddRedPoint(GameObject go, int type)
        {
            // The widget key joins the type with the panel name, so type 2 gives
            // "2DeadlyTrainBusinessPanel" and each type gets its own tip.
            NotifyInfo info = new NotifyInfo();
            info.attachObject = go;
            info.type = type;

            UIManager.ShowWidget("NotifyRoundTip", type + "DeadlyTrainBusinessPanel", info, "c", 0, 0);
        }
        
        [ReplaceFunction]
        protected static void OnEnable(DeadlyTrainBusinessPanel source)
        {        
            __Hotfix_OnEnable.Invoke(source);
            // Each += on enable is matched by the -= in OnDisable, so reopening does not add the
            // handler twice.
            HotDeadlyTrainManager.OnBuyBusinessComplete += OnBuyBusinessComplete;
            
            _panel = source;
        }
        
        [ReplaceFunction]
        protected static void OnDisable(DeadlyTrainBusinessPanel source)
        {
            HotDeadlyTrainManager.OnBuyBusinessComplete -= OnBuyBusinessComplete;
            // The type is read before the replaced OnDisable runs, then every entry of that type
            // loses its new mark.
            DeadlyTrainManager.GetBusInfoByType((DeadlyTrainDropType)ClassPrivateTool.GetPrivateField(source, "type")).ForEach(p => p.isNew = false);
            HotDeadlyTrainBusinessItem.chooseTemp.Clear();
            
            __Hotfix_OnDisable.Invoke(source);
            // _panel is cleared last, so purchase callbacks or UpdateAllItem calls after disabling
            // do nothing.
            _panel = null;
        }

        // 购买成功后商品列表已变，重新加载界面
        private static void OnBuyBusinessComplete()
        {
            if (_panel != null)
            {
                _panel.Init();
            }
        }

        // 选择变化后刷新每个商品的勾选状态
        public static void UpdateAllItem()
        {
            if (_panel == null)
            {
                return;
            }
            // GetComponentsInChildren without arguments skips inactive objects, so only visible
            // items refresh their toggles.
            foreach (var item in _panel.GetComponentsInChildren<DeadlyTrainBusinessItem>())
            {
                item.RefreshUI();
            }
        }
        
    }
}

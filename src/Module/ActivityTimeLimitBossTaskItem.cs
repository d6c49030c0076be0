/*
 * Shows one row of the boss task list as two sub-items: Item0 for the normal prize and Item1 for
 * the super prize. Awake adds a HotfixItem to each child, binds it to
 * ActivityTimeLimitBossTaskSubItem by type name and marks the second one as super. Init reads the
 * shared definition and the two prize infos from the entry's extended dictionary. RefreshUI then
 * passes each one that is present to its sub-item, so Init must come first.
 */
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    using Dalnoro.Defined;
    using UnityEngine;
    using Dalnoro.App.UI;
    using Dalnoro.App.Activity;

    public class ActivityTimeLimitBossTaskItem : IGameHotFixLoopItemInterface
    {
        private ActivityCarnivalDefinition _def;
        private PilePrizeInfo _normalInfo;
        private PilePrizeInfo _superInfo;

        private ActivityTimeLimitBossTaskSubItem _normalItem;
        private ActivityTimeLimitBossTaskSubItem _superItem;
      
        public override void Awake()
        {
            var normalTransform = gameObject.transform.Find("Item0");
            var normalh = normalTransform.AddComponent<HotfixItem>();
            normalh.InitWithHotfixName((typeof(ActivityTimeLimitBossTaskSubItem)).Name);
            _normalItem = normalh.panel as ActivityTimeLimitBossTaskSubItem;

            var superTransform = gameObject.transform.Find("Item1");
            var superh = superTransform.AddComponent<HotfixItem>();
            superh.InitWithHotfixName((typeof(ActivityTimeLimitBossTaskSubItem)).Name);
            _superItem = superh.panel as ActivityTimeLimitBossTaskSubItem;
            // Only the Item1 sub-item is flagged super; Item0 keeps its default.
            _superItem.super = true;
        }
        public override void Init(System.Object obj)
        {
            // obj must be a HotfixCurrencyLoopBaseInfo; there is no null check before its
            // dictionary is read.
            var hotfixInfo = obj as Dalnoro.App.UI.HotfixCurrencyLoopBaseInfo;
            // Resetting first means keys absent from this entry give null instead of values left
            // from an earlier Init.
            _normalInfo = null;
            _superInfo = null;
            _def = null;
            if (hotfixInfo.hotfixExtendedDict != null)
            {
                object defObj;
                if (hotfixInfo.hotfixExtendedDict.TryGetValue("def", out defObj))
                    _def = defObj as ActivityCarnivalDefinition;

                object normalInfoObj;
                if (hotfixInfo.hotfixExtendedDict.TryGetValue("normalInfo", out normalInfoObj))
                    _normalInfo = normalInfoObj as PilePrizeInfo;

                object superInfoObj;
                if (hotfixInfo.hotfixExtendedDict.TryGetValue("superInfo", out superInfoObj))
                    _superInfo = superInfoObj as PilePrizeInfo;
            }
        }
        #region 生命周期
        public override void OnDestory()
        {            
        }

        public override void OnDisable()
        {            
        }

        public override void OnEnable()
        {                    
        }
        #endregion

        #region 
        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }



        public override void RefreshUI()
        {
            // A missing info skips that sub-item, which then keeps whatever it showed before.
            if (_normalInfo != null)
            {
                _normalItem.Init(_normalInfo, _def);
            }
            if (_superInfo != null)
            {
                _superItem.Init(_superInfo, _def);
            }
        }
        #endregion

        public override void Start()
        {
        }
    }
}

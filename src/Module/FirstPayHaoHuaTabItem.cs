/*
 * One tab in FirstPayHaoHuaPanel2's tab strip. Init stores the definition, activity and position,
 * and shows the definition's payNum through a localized format. A click on the tab object passes
 * that position to clickCallback. The panel reads select, label, def and activityInfo directly to
 * draw selection and progress.
 */
using System;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class FirstPayHaoHuaTabItem : IGameHotFixItemInterface
    {
        public ToggleButton select;
        public UILabel label;
        public UILabel paylabel;
        /// <summary>
        /// Set by the panel when the tab is created; while null, clicks do nothing.
        /// </summary>
        public Action<uint> clickCallback;
        public uint index;
        public ActivityPayPrizeDefinition def;
        public ActivityInfo activityInfo;
        public override void Awake()
        {
            paylabel = transform.Find("Label").GetComponent<UILabel>();
            label = transform.Find("processLabel").GetComponent<UILabel>();
            select = transform.GetComponent<ToggleButton>();
        }

        public void Init(ActivityPayPrizeDefinition def, ActivityInfo activityInfo, int i)
        {
            // Position in the panel's _infos list, returned unchanged through clickCallback.
            index = (uint)i;
            paylabel.text = string.Format(LangDefined.GetText("{0}元"), def.payNum);
            this.def = def;
            this.activityInfo = activityInfo;
        }

        public void RefreshValue(string content)
        {
            label.text = content;
        }
        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnClickSelf;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClickSelf;

        }

        void OnClickSelf(UnityEngine.GameObject go)
        {
            clickCallback?.Invoke(index);
        }
    }
}

/*
 * Variant of the reward preview that hosts only the award group and resizes its background to fit.
 * Awake records the background's prefab height and collects every UIWidget under it, including the
 * background itself, plus the close button. Init draws the award, shrinks the background when the
 * yield row is hidden, and re-anchors the collected widgets.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.OtherWorld;

namespace Dalnoro.Module
{
    /// <summary>
    /// 异界奖励预览
    /// </summary>
    public class OtherWorldAwardPanel2 : IGameHotFixPanelInterface
    {
        private Transform _pos;
        private UIWidget _bgWidget;
        private List<UIWidget> _widgets;

        private OtherWorldAward _award;
        private int _height;

        public override void Awake()
        {
            maskClickClose = false;

            _pos = transform.Find("Pos");

            _bgWidget = _pos.Find("BgWidget").GetComponent<UIWidget>();
            // Prefab height, used as the base on each Init so repeated calls do not shrink it
            // twice.
            _height = _bgWidget.height;
            var arry = _bgWidget.GetComponentsInChildren<UIWidget>();
            if (arry != null && arry.Length > 0)
            {
                _widgets = new List<UIWidget>(arry);
            }
            else 
            {
                _widgets = new List<UIWidget>();
            }

            var widget = _pos.Find("CloseButton").GetComponent<UIWidget>();
            _widgets.Add(widget);

            var group = _pos.Find("Group").AddComponent<HotfixItem>();
            group.InitWithHotfixName(typeof(OtherWorldAward).Name);
            _award = group.panel as OtherWorldAward;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _award.Init();

            int height = _height;
            if (!_award.award)
            {
                // The hidden yield row takes 80 units: 500 becomes 420 and the group moves to y
                // 210.
                height -= 80;
            }

            _bgWidget.height = height;
            _pos.localPosition = new Vector3(0, (float)(height / 2), 0);

            // Anchors are refreshed after the height change so the children follow the new
            // background size.
            for (int i = 0; i < _widgets.Count; i++)
            {
                UIWidget widget = _widgets[i];
                if (widget != null)
                {
                    widget.ResetAndUpdateAnchors();
                }
            }

            OtherWorldManager.ReqStepUpdate(null);
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {

        }

        public override void OnEnable()
        {

        }

        public override void Start()
        {

        }
    }
}

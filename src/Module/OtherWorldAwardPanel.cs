/*
 * Hosts the reward preview and the step display as hotfix items, fills both on Init, then asks
 * OtherWorldManager for a step update.
 */
using UnityEngine;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.OtherWorld;

namespace Dalnoro.Module
{
    /// <summary>
    /// 异界奖励预览
    /// </summary>
    public class OtherWorldAwardPanel : IGameHotFixPanelInterface
    {
        private Transform _pos;

        private OtherWorldAward _award;
        private OtherWorldStep _step;

        public override void Awake()
        {
            // Clicking outside the panel does not close it.
            maskClickClose = false;

            _pos = transform.Find("Pos");

            // Each group gets a HotfixItem created by hotfix type name, and its panel is cast back
            // to reach the typed Init methods.
            var group = _pos.Find("Group1").AddComponent<HotfixItem>();
            group.InitWithHotfixName(typeof(OtherWorldAward).Name);
            _award = group.panel as OtherWorldAward;

            group = _pos.Find("Group2").AddComponent<HotfixItem>();
            group.InitWithHotfixName(typeof(OtherWorldStep).Name);
            _step = group.panel as OtherWorldStep;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _award.Init();
            _step.Init(true);

            // The request is sent after both children have been drawn from the data already held.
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

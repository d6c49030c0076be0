/*
 * Displays the diamond fund activity by handing the work to an ActivityDiamondFundGroup hosted on
 * this object through a HotfixItem. Awake must run before Init, because Init uses the group and
 * the item prefab that Awake looks up. The time label is hidden from Awake on.
 */
using Qingame.Utils;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.UI;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    /// <summary>
    /// 钻石基金活动面板
    /// </summary>
    internal class ActivityDiamondFundPanel : IGameHotFixActivityPanelInterface
    {
        private ActivityDiamondFundGroup _group;
        private UILabel _timeLabel;
        private GameObject _itemPrefab;
        private UILabel _desLabel;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            // The group is created by its hotfix type name and read back from the HotfixItem's
            // panel with as, so _group is null if that panel is not an ActivityDiamondFundGroup.
            HotfixItem item = transform.AddComponent<HotfixItem>();
            item.InitWithHotfixName(typeof(ActivityDiamondFundGroup).Name);
            _group = item.panel as ActivityDiamondFundGroup;
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _timeLabel.gameObject.SetActive(false);
            _itemPrefab = transform.GetComponent<PrefabMount>().GetGameObject("ActivityDiamondFundItem");
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // The group gets the prefab found in Awake and builds its own rows from it.
            _group.Init(info, _itemPrefab);
            _desLabel.text = info.definition.des;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// Writes the activity time text into the time label, passing true as the last flag where
        /// the pay-prize panels pass false.
        /// </summary>
        private void SecondsInvoke()
        {
            string _timeLabelShow = string.Empty;
            ActivityManager.GetActivityTimeDes(out _timeLabelShow, activityInfo, true);

            _timeLabel.text = _timeLabelShow;
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

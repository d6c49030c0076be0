/*
 * Second layout of the scroll-list daily gift pile panel, which builds its rows from the
 * ActivityDayGiftPileItemNew2 prefab; all other behaviour is inherited unchanged.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class ActivityDalyGiftPilePanelNew2 : ActivityDalyGiftPilePanelNew
    {
        /// <summary>
        /// Replaces the base Awake entirely, so every field the base class reads is assigned here
        /// again, using the same child paths.
        /// </summary>
        public override void Awake()
        {
            _perfabMount = transform.GetComponent<PrefabMount>();
            _activityDayGiftPileItemNew = _perfabMount.GetGameObject("ActivityDayGiftPileItemNew2");
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _sv.ConfigScrollView(_activityDayGiftPileItemNew, ArrangeDirection.Vertical, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine, true);
            _stepLabel = transform.Find("Panel/bigAwardStepLabel").GetComponent<UILabel>();
            _boxShow = transform.Find("Panel/bigAwardStepLabel/BoxShow").GetComponent<ToggleButton>();
            helpBtn = transform.Find("HelpBtn").gameObject;
        }
    }
}

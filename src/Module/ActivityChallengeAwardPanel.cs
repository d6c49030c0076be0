/*
 * Shows the reward list for one ActivityChallengeTab. Awake sets up a vertical loop scroll view
 * sized from the Grid cells. Init fills the description and starts a per-second time label through
 * Tick. It then wraps each tab entry under the "info" key that ActivityChallengeAwardItem reads,
 * chooses the starting row, and sets the step label from the last entry. The timer is removed on
 * disable and destroy.
 */
using System;
using System.Collections.Generic;
using Qingame;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.Quest;
using Dalnoro.App.Util;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Channel;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class ActivityChallengeAwardPanel : IGameHotFixPanelInterface
    {
        private UILabel _desLabel;
        private UILabel _stepLabel;
        private UILabel _timeLabel;

        private PrefabMount _prefabMount;

        private HotfixCurrencyLoopScrollView _sv;

        private ActivityChallengeTab _tabInfo;

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _stepLabel = transform.Find("StepLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            GameObject prefab = _prefabMount.GetGameObject("ActivityChallengeAwardItem");
            UIGrid grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // Without a UIGrid the cells fall back to 130×130.
            if (grid != null)
                _sv.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight);
            else
                _sv.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, 130, 130);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _tabInfo = obj as ActivityChallengeTab;
            _desLabel.text = _tabInfo.activityInfo.definition.des;
            
            // Remove-then-add prevents double registration when Init runs again; the direct call
            // fills the label without waiting a second.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            SecondsInvoke();
            
            int initIndex = 0;
            List<HotfixCurrencyLoopBaseInfo> infoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < _tabInfo.list.Count; i++)
            {
                ActivityChallengeTabInfo info = _tabInfo.list[i];
                HotfixCurrencyLoopBaseInfo loopInfo = new HotfixCurrencyLoopBaseInfo();
                loopInfo.hotfixExtendedDict = new Dictionary<string, object>();
                // The "info" key must match the one ActivityChallengeAwardItem looks up.
                loopInfo.hotfixExtendedDict["info"] = info;
                infoList.Add(loopInfo);
                // initIndex ends at the last completed entry. Example: entries 0 and 1 complete
                // and 2 incomplete gives 1. If none are complete it stays 0.
                if (info.info.IsStepComplete)
                    initIndex = i;
                if (i == _tabInfo.list.Count - 1)
                {
                    // The displayed step is clamped to stepMax. Example: CurrentStep 6 with
                    // stepMax 5 shows the description for step 5.
                    if (info.info.CurrentStep > info.info.Definition.stepMax)
                        _stepLabel.text = String.Format(LangDefined.GetText("{0}:{1}"), _tabInfo.title,
                            ActivityChallengeDefinition.GetDes(info.def.type, info.info.Definition.stepMax));
                    else
                        _stepLabel.text = String.Format(LangDefined.GetText("{0}:{1}"), _tabInfo.title,
                            ActivityChallengeDefinition.GetDes(info.def.type, info.info.CurrentStep));
                }
            }

            _sv.Init(infoList, initIndex, false);
        }

        private void SecondsInvoke()
        {
            // Depends on _tabInfo set by Init, which is why the timer is registered only there.
            ActivityManager.GetActivityTimeDes(out string timeDes, _tabInfo.activityInfo, true);
            _timeLabel.text = timeDes;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

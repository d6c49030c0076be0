/*
 * Replaces Awake and OnItemClick of AchieveDailyAwardSubPanel. Awake runs the original and then
 * raises a child panel's order. OnItemClick gathers every liveness prize that is earned but
 * unclaimed. When there are two to eight, it requests them all at once; otherwise it defers to the
 * original click handler. The static _list holds the pending prizes, each reply removes one, and
 * the collected item list is shown when the last reply arrives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.App.Award;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using Qingame.Sproto;
using wxb;
using UnityEngine;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(AchieveDailyAwardSubPanel))]
    class HotAchieveDailyAwardSubPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_OnItemClick;

        [ReplaceFunction]
        private static void Awake(AchieveDailyAwardSubPanel source)
        {
            // The stored original Awake runs first, so the panel exists in its set-up state before
            // its order is changed.
            __Hotfix_Awake.Invoke(source);

            UIUtil.UpdatePanelOrder(source.transform.Find("LivenessBar/Group").GetComponent<UIPanel>(), 2);
        }
        [ReplaceFunction]
        private static void OnItemClick(AchieveDailyAwardSubPanel source, GameObject go)
        {
            _list.Clear();
            for (int i = 0; i < AchieveLivenessPrizeDefined.GetInstance().list.Count; i++)
            {
                AchieveLivenessPrizeDefinition def = AchieveLivenessPrizeDefined.GetInstance().list[i];
                // A prize qualifies when its award has never been claimed, meaning GetTimes
                // returns 0, and current liveness reaches its threshold.
                if (AwardManager.GetTimes(def.awardId) == 0 && QuestManager.liveness >= def.needLiveness)
                {
                    _list.Add(def);
                }
            }
            // Example: three ready prizes send three requests. Zero, one, or nine or more ready
            // prizes go to the original OnItemClick instead.
            if (_list.Count > 1 && _list.Count < 9)
            {
                PropertyManager.OpenGet();
                for (int i = 0; i < _list.Count; i++)
                {
                    SendLivenessAward(_list[i]);
                }
            }
            else
            {
                __Hotfix_OnItemClick.Invoke(source, go);
            }
        }
        public static void SendLivenessAward(AchieveLivenessPrizeDefinition def)
        {
            // Success and failure both remove def and show the items once _list is empty, so the
            // list appears a single time, after the last reply, whatever each request's outcome.
            Action<SpRpcResult> onSucceed = delegate (SpRpcResult p)
            {
                QuestManager.DispatchLivenessPrizeGet(def);
                _list.Remove(def);
                if (_list.Count == 0)
                {
                    PropertyManager.ShowItemList();
                }
            };
            Action<SpRpcResult> onFailed = delegate (SpRpcResult p)
            {
                _list.Remove(def);
                if (_list.Count == 0)
                {
                    PropertyManager.ShowItemList();
                }
            };
            // Each request identifies its prize only by needLiveness.
            SocketConnection.SendDiscRetry("c3564", new SpTable(new object[] { "Liveness", def.needLiveness }), onSucceed, onFailed);
        }
        private static List<AchieveLivenessPrizeDefinition> _list = new List<AchieveLivenessPrizeDefinition>();
    }
}

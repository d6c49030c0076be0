/*
 * Drives an activity panel that shows two monster groups side by side, a remaining-time label and
 * a kill count. Awake builds the "Left" and "Right" children as ActivityMonsterGroup views through
 * HotfixItem, and Init gives the left group the first child definition with monsterType 1 and the
 * right group the first with monsterType 2. While enabled, the panel rewrites the time text from
 * Tick's seconds callback. It redraws time and kill count when the activity list arrives, when
 * this activity is joined, or when the monster handler reports a new monster for this activity's
 * id. Buttons open the kill reward, accumulated prize and help modules.
 */
using Qingame;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ActivityMonsterPanel : IGameHotFixActivityPanelInterface
    {
        public override void ActivityListInfoToReset()
        {

        }

        private UILabel _timeLabel;
        private UILabel killNumLabel;
        private ActivityMonsterGroup left;
        private ActivityMonsterGroup right;
        
        
        private GameObject killNumAwardBtn;       // 累计击杀奖励
        private GameObject _pilePrizeBtn;         // 累计伤害奖励
        private GameObject helpBtn;               // 帮助
        
        /// <summary>
        /// Definitions for monster types 1 and 2; they persist across Init calls and are only
        /// assigned while still null, so a later Init keeps the pair found first.
        /// </summary>
        private ActivityMonsterDefinition def1;
        private ActivityMonsterDefinition def2;

        public override void Awake()
        {
            // Each side is built the same way: add a HotfixItem, name the hotfix type, call
            // InitAwake, and only then read panel; the "as" cast yields null if panel is not an
            // ActivityMonsterGroup.
            HotfixItem a= base.transform.Find("Left").AddComponent<HotfixItem>();
            a.hotfixName = typeof(ActivityMonsterGroup).Name;
            a.InitAwake();
            left = a.panel as ActivityMonsterGroup;
            
            a= base.transform.Find("Right").AddComponent<HotfixItem>();
            a.hotfixName = typeof(ActivityMonsterGroup).Name;
            a.InitAwake();
            right = a.panel as ActivityMonsterGroup;

            this._timeLabel = base.transform.Find("TimeLabel").GetComponent<UILabel>();
            this.killNumLabel = base.transform.Find("KillNumLabel/Label").GetComponent<UILabel>();
            
            
            this.killNumAwardBtn = base.transform.Find("KillNumAwardBtn").gameObject;
            this.helpBtn = base.transform.Find("HelpButton").gameObject;
            this._pilePrizeBtn = base.transform.Find("PilePrizeBtn").gameObject;
        }

        public override void CompleteBg(GameObject go)
        {

        }

        public override void CompleteTitle(GameObject go)
        {

        }

        public override void Init(ActivityInfo info)
        {
            var list = info.definition.childList;
            if (list != null && list.Count > 0)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    ActivityMonsterDefinition def = list[i] as ActivityMonsterDefinition;
                    // The first match of each type wins. Example: children with types [2, 1, 2, 1]
                    // give def2 = child 0 and def1 = child 1, and the loop breaks at index 1.
                    if (def1 == null && def.monsterType == 1)
                    {
                        def1 = def;
                    }else if (def2 == null && def.monsterType == 2)
                    {
                        def2 = def;
                    }

                    if (def1 != null && def2 != null)
                    {
                        break;
                    }
                }
            }

            // If either type is absent, neither group is initialized and nothing is redrawn here;
            // the labels wait for one of the refresh events.
            if (def1 != null && def2 != null)
            {
                left.Init(def1);
                right.Init(def2);
                RefreshUI();
            }
        }

        public override void OnEnable()
        {
            // Every subscription made here is removed one-for-one in OnDisable, so the panel stops
            // receiving events while hidden and holds no duplicate handlers after it is
            // re-enabled.
            UIEventListener.Get(killNumAwardBtn).onClick += OnClickKillNumBtn;
            UIEventListener.Get(helpBtn).onClick += OnClickHelpBtn;
            UIEventListener.Get(_pilePrizeBtn).onClick += OnPilePrizeClick;
            
            // Registers SecondsInvoke with Tick's seconds callbacks so the time text keeps
            // updating; OnDisable unregisters it first.
            Tick.AddSecondsInvoke(SecondsInvoke);
            
            ActivityManager.OnGetActivityListInfo += ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;

            HotfixActivityManager.activityMonsterHandler.OnRefreshNewMonster += OnRefreshNewMonster;
        }

        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            
            UIEventListener.Get(killNumAwardBtn).onClick -= OnClickKillNumBtn;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelpBtn;
            UIEventListener.Get(_pilePrizeBtn).onClick -= OnPilePrizeClick;
            
            ActivityManager.OnGetActivityListInfo -= ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
            
            HotfixActivityManager.activityMonsterHandler.OnRefreshNewMonster -= OnRefreshNewMonster;
        }
        
        private void OnPilePrizeClick(GameObject go) {
            // Without a related activity there is nothing to pass to the prize module, so the
            // click does nothing.
            if (base.activityInfo.relationInfo == null)
                return;
            //否则显示累计奖励界面
            UIManager.ShowModule(HotfixUIModuleName.ActivityMonsterPilePrizePanel, base.activityInfo.relationInfo);
        }

        private void RefreshUI()
        {
            // The time text is written first and the kill count second; both read
            // base.activityInfo.
            SecondsInvoke();
            RefreshInfo();
        }

        private void SecondsInvoke()
        {
            var timeStr = string.Empty;
            // The description is returned through the out parameter and copied straight to the
            // label.
            ActivityManager.GetActivityTimeDes(out timeStr, base.activityInfo, true);
            _timeLabel.text = timeStr;
        }

        private void RefreshInfo()
        {
            killNumLabel.text = HotfixActivityManager.activityMonsterHandler.GetKillNum(base.activityInfo.id).ToString();
        }

        private void ActivityManager_OnJoinActivityEvent(uint activityId, uint subid, string type, int? param)
        {
            if (activityId == base.activityInfo.id)
            {
                RefreshUI();
            }
        }

        /// <summary>
        /// The list reply is not tied to one activity id, so it always triggers a refresh.
        /// </summary>
        private void ActivityManager_OnGetActivityListInfo()
        {
            RefreshUI();
        }

        private void OnRefreshNewMonster(uint id, int monsterType)
        {
            // Only events for this panel's activity id cause a redraw; the monster type is
            // ignored.
            if (id == base.activityInfo.id)
            {
                RefreshUI();
            }
        }
       

        private void OnClickKillNumBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityMonsterKillNumAwardPanel, base.activityInfo);
        }

        private void OnClickAddBtn(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.ActivityMonsterPilePrizePanel, base.activityInfo.relationInfo);
        }

        private void OnClickHelpBtn(GameObject go)
        {
            // Shows the text definition keyed "ActivityMonsterHelp" in the "DesPanel" module.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("ActivityMonsterHelp"));
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }
    }

    /// <summary>
    /// Inherits all behaviour unchanged and declares no members of its own.
    /// </summary>
    public class ActivityMonsterPanel2 : ActivityMonsterPanel { }
}

/*
 * Lists the battle log of one fortress in a recycled scroll view. Init picks the guild id: the
 * player's own guild for their fortress, otherwise the opponent guild from otherFightStatus. It
 * then requests the log for that guild and position. Rows are drawn only when GuildWarNewManager
 * raises OnLog, which resets the scroll and sets the row count from _info.logList. Each cell is
 * bound to one log entry through a GuildWarNewEnemyLogItem.
 */
using Qingame.Utils;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Guild;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildWarNewEnemyLogPanel : IGameHotFixItemInterface
    {

        private UIWrapContent _wapContent;
        private UIWrapContentHelper _helper;
        /// <summary>
        /// Collects, without duplicates, the indexes rendered before a fortress or its log list was
        /// available.
        /// </summary>
        private List<int> tempIndex = new List<int>();
        GuildWarNewFortInfo _info;
        public override void Awake()
        {
            _wapContent = (transform.Find("ScrollView/Grid")).GetComponent<UIWrapContent>();
            _wapContent.cullContent = false;
            _helper = UIWrapContentHelper.Create(_wapContent);
            _helper.OnRenderEvent = OnRenderWrapContent;
        }

        /// <summary>
        /// Binds scroll cell index to logList[index]. Missing data only records the index, and an
        /// index past the list hides the cell.
        /// </summary>
        private void OnRenderWrapContent(GameObject gameObj, int index, int code)
        {
            if (_info == null || _info.logList == null)
            {
                if (tempIndex.IndexOf(index) == -1)
                {
                    tempIndex.Add(index);
                }
                return;
            }
            if (index >= _info.logList.Count)
            {
                gameObj.SetActive(false);
                Debugger.Log("超出索引：Index:" + index + " " + _info.logList.Count);
                return;
            }
            var tf = gameObj.transform;
            if (tf == null) { return; }
            var script = tf.GetComponent<HotfixItem>();
            // The item wrapper is created once per cell and then reused when the cell is recycled.
            if (script == null)
            {
                script = tf.AddComponent<HotfixItem>();
                script.InitWithHotfixName(typeof(GuildWarNewEnemyLogItem).Name);
            }
            (script.panel as GuildWarNewEnemyLogItem).Init(_info.logList[index]);
        }



        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            GuildWarNewManager.OnLog -= OnLog;
        }

        public override void OnEnable()
        {
            GuildWarNewManager.OnLog += OnLog;
        }

        /// <summary>
        /// Every OnLog event redraws this list, once its log is present, whatever guild or position it carries.
        /// </summary>
        private void OnLog(uint guildId, int pos)
        {
            // An event that arrives before Init, or before the log list exists, is ignored.
            if (_info == null || _info.logList == null) { return; }
            _helper.ResetScroll();
            _helper.Refresh(_info.logList.Count);
        }

        public override void Start()
        {
        }

        /// <summary>
        /// info must not be null, since isMy is read at once.
        /// </summary>
        public void Init(GuildWarNewFortInfo info)
        {
            _info = info;
            uint guildId = 0;
            if (info.isMy)
            {
                guildId = GuildManager.currentGuildInfo.id;
            }
            else
            {
                guildId = GuildWarNewManager.otherFightStatus.guildId;
            }
            // The reply comes back through OnLog, which redraws the rows.
            GuildWarNewManager.RequestLog(guildId, _info.pos);
        }

    }
}

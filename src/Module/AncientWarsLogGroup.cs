/*
 * Lists the Ancient Wars battle log, newest first, in a looping scroll view, and opens the rank
 * panel from its rank button. The owning panel sets the row prefab, calls SetSv once, and later
 * calls Init. Init either draws the log the manager already holds or asks the server for it; the
 * reply arrives through the manager's OnLogListBack event, which this group only listens to while
 * enabled.
 */
using UnityEngine;
using Dalnoro.App.AncientWars;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class AncientWarsLogGroup : IGameHotFixItemInterface
    {
        public GameObject AncientWarsLogItem;
        private GameObject _rankButton;
        private HotfixCurrencyLoopScrollView _logSV;

        public override void Awake()
        {
            _rankButton = transform.Find("RankButton").gameObject;
            _logSV = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
        }

        /// <summary>
        /// Must run after AncientWarsLogItem has been assigned, because the scroll view is
        /// configured with that prefab.
        /// </summary>
        public void SetSv()
        {
            _logSV.ConfigScrollView(AncientWarsLogItem, ArrangeDirection.VERTICAL, 100f, 30, 0, 1);
        }

        public void Init()
        {
            // When the log is already cached it is drawn at once; otherwise the request's reply is
            // drawn by the OnLogListBack handler added in OnEnable.
            if (AncientWarsManager.isHaveLog)
            {
                OnLogListBack();
            }
            else
            {
                AncientWarsManager.ReqGetLog();
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Handlers are removed on disable so a hidden group neither redraws on a log reply nor
            // reacts to the rank button.
            AncientWarsManager.OnLogListBack -= OnLogListBack;
            UIEventListener.Get(_rankButton).onClick -= OnRankClick;
        }

        public override void OnEnable()
        {
            AncientWarsManager.OnLogListBack += OnLogListBack;
            UIEventListener.Get(_rankButton).onClick += OnRankClick;
        }

        private void OnRankClick(GameObject go)
        {
            UIManager.ShowModule(HotfixUIModuleName.AncientWarsRankPanel);
        }

        private void OnLogListBack()
        {
            
            List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
            // Sorts the manager's shared log list in place, so other readers of that list also see
            // it newest first.
            AncientWarsManager.logList.Sort(LogSort);
            for(int i = 0;i < AncientWarsManager.logList.Count;i++)
            {
                HotfixCurrencyLoopBaseInfo baseInfo = new HotfixCurrencyLoopBaseInfo();
                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                // Each row receives its log entry under the key "info", which the log row reads
                // back in its Init.
                baseInfo.hotfixExtendedDict["info"] = AncientWarsManager.logList[i];
                list.Add(baseInfo);
            }
			_logSV.Init(list);
        }

        /// <summary>
        /// Orders by time descending: for times 200 and 100 it returns -1, so 200 comes first;
        /// equal times return 0.
        /// </summary>
        private int LogSort(AncientWarsLogInfo x, AncientWarsLogInfo y)
        {
            if(x.time > y.time)
            {
                return -1;
            }
            else if(x.time < y.time)
            {
                return 1;
            }
            return 0;
        }
        
        public override void Start()
        {
        }
    }
}

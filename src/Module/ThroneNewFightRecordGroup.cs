using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.ThreeThrone;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// The fight record list inside ThroneNewMatchPanel. Like ThroneFightRecordPanel, type 0 lists
    /// the player's own log and any other type that throne's log; each row carries its
    /// ThroneFightLogData under "info" for ThroneFightRecordItem.
    /// </summary>
    public class ThroneNewFightRecordGroup : IGameHotFixItemInterface
    {
        public GameObject itemPrefab;

        private HotfixCurrencyLoopScrollView sv;

        private GameObject empty;

        private uint _type;

        public override void Awake()
        {
            sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            Transform emptyTrans = transform.Find("empty");
            if (emptyTrans != null)
            {
                empty = emptyTrans.gameObject;
            }
        }

        /// <summary>
        /// Runs after itemPrefab is set, since Awake already ran when the component was added.
        /// The cell size comes from the grid in the prefab.
        /// </summary>
        public void InitSv()
        {
            UIGrid grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            sv.ConfigScrollView(itemPrefab, ArrangeDirection.TOP, grid.cellWidth, grid.cellHeight, 0, 1, true);
        }

        /// <summary>
        /// Shows the cached log at once and asks the server for a fresh one; the reply redraws
        /// the list. A throne's log is only asked for while the player is matched.
        /// </summary>
        public void Init(int type)
        {
            _type = (uint)type;
            RefreshList(_type);
            if (_type != 0)
            {
                if (ThroneNewManager.curHandler._matchPos != 0)
                {
                    ThroneNewManager.curHandler.ReqFightLog(_type);
                }
            }
            else
            {
                ThroneNewManager.curHandler.ReqSelfFightLog();
            }
        }

        private void RefreshList(uint type)
        {
            if (type != 0)
            {
                List<ThroneFightLogData> datas;
                if (ThroneNewManager.curHandler.fightLogs.TryGetValue(type, out datas))
                {
                    RefreshList(datas);
                }
                else
                {
                    RefreshList((List<ThroneFightLogData>)null);
                }
            }
            else
            {
                RefreshList(ThroneNewManager.curHandler.selfFightLog);
            }
        }

        private void RefreshList(List<ThroneFightLogData> datas)
        {
            List<HotfixCurrencyLoopBaseInfo> datasList = new List<HotfixCurrencyLoopBaseInfo>();
            if (datas != null)
            {
                foreach (ThroneFightLogData data in datas)
                {
                    HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = data;
                    datasList.Add(info);
                }
            }
            if (empty != null)
            {
                empty.SetActive(datasList.Count == 0);
            }
            sv.Init(datasList);
        }

        public override void OnEnable()
        {
            ThroneNewManager.OnCurFightLogBack += OnFightLogBack;
            ThroneNewManager.OnReqSelfFightLogBack += OnReqSelfLogBack;
        }

        public override void OnDisable()
        {
            ThroneNewManager.OnCurFightLogBack -= OnFightLogBack;
            ThroneNewManager.OnReqSelfFightLogBack -= OnReqSelfLogBack;
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        private void OnFightLogBack()
        {
            if (_type != 0)
            {
                RefreshList(_type);
            }
        }

        private void OnReqSelfLogBack()
        {
            if (_type == 0)
            {
                RefreshList(_type);
            }
        }
    }
}

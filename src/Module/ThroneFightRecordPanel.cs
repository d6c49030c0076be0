/*
 * Lists throne fight logs in a loop scroll view, either for a throne type passed as a uint or for
 * the player's own logs otherwise. Init draws whatever the handler already holds and then requests
 * a fresh list. The matching back events redraw from the handler's caches. Each log is wrapped so
 * that ThroneFightRecordItem can read it, and the empty marker shows whenever there is nothing to
 * list.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.ThroneNew;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.App.TimeDate;
using Dalnoro.Hotfix;
using Dalnoro.App.ThreeThrone;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    internal class ThroneFightRecordPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView sv;

        private GameObject itemPrefab;

        private GameObject empty;

        /// <summary>
        /// Throne type from the last Init that received a uint; OnFightLogBack redraws this type.
        /// </summary>
        private uint _type;

        public override void Awake()
        {
            this.maskClickClose = false;
            PrefabMount prefabMount = this.transform.GetComponent<PrefabMount>();
            this.itemPrefab = prefabMount.GetGameObject("ThroneFightRecordItem");
            this.sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = this.transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            // Rows are laid out from the top, using the grid's cell size.
            this.sv.ConfigScrollView(this.itemPrefab, ArrangeDirection.TOP, grid.cellWidth, grid.cellHeight, 0, 1, true);
            empty = transform.Find("empty").gameObject;
        }

        /// <summary>
        /// A boxed uint selects the typed branch even when it is 0, and a 0 then draws the player's
        /// own log. The typed list is requested only while the handler's _matchPos is nonzero. For
        /// example, obj 3 shows fightLogs[3] and requests type 3 only if _matchPos is not 0.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null && obj is uint)
            {
                uint type = (uint)obj;
                _type = type;
                this.RefreshList(_type);
                if (ThroneNewManager.curHandler._matchPos != 0)
                {
                    ThroneNewManager.curHandler.ReqFightLog(type);
                }
            }
            else
            {
                this.RefreshList(0);
                ThroneNewManager.curHandler.ReqSelfFightLog();
            }
        }

        /// <summary>
        /// Type 0 means the player's own log. A type with no cached entry shows the empty marker
        /// and clears the view by passing null.
        /// </summary>
        private void RefreshList(uint type)
        {
            if (type != 0)
            {
                List<ThroneFightLogData> datas;
                if (ThroneNewManager.curHandler.fightLogs.TryGetValue(type, out datas))
                {
                    this.RefreshList(datas);
                }
                else
                {
                    empty.gameObject.SetActive(true);
                    this.sv.Init(null);
                }
            }
            else
            {
                List<ThroneFightLogData> data = ThroneNewManager.curHandler.selfFightLog;
                this.RefreshList(data);
            }
        }

        /// <summary>
        /// Each log goes under the key info, the key that ThroneFightRecordItem.Init reads. An
        /// empty list shows the empty marker and still resets the view.
        /// </summary>
        private void RefreshList(List<ThroneFightLogData> datas)
        {
            List<HotfixCurrencyLoopBaseInfo> datasList = new List<HotfixCurrencyLoopBaseInfo>();
            foreach (ThroneFightLogData data in datas)
            {
                HotfixCurrencyLoopBaseInfo _infoHotfix = new HotfixCurrencyLoopBaseInfo();
                _infoHotfix.hotfixExtendedDict = new Dictionary<string, object>();
                _infoHotfix.hotfixExtendedDict["info"] = data;
                datasList.Add(_infoHotfix);
            }
            empty.gameObject.SetActive(datasList.Count == 0);
            this.sv.Init(datasList);
        }

        public override void OnDestory()
        {
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        /// <summary>
        /// The panel is subscribed only while open, so updates that arrive while it is hidden are
        /// not drawn until the next Init.
        /// </summary>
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

        private void OnFightLogBack()
        {
            this.RefreshList(_type);
        }

        private void OnReqSelfLogBack()
        {
            this.RefreshList(0);
        }
    }
}

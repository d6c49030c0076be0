/*
 * Shows the monster intrusion damage ranking in a looping scroll view of
 * MonsterIntrudeDamageRankItem rows. Init expects an object array whose first element is a
 * RankInfoList. It wraps each RankInfo under the "info" key for the rows and shows the empty tip
 * when there is no list or the list has no entries.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.App.Rank;
using Dalnoro.App;
using Dalnoro.Hotfix;
using Dalnoro.Defined;

namespace Dalnoro.Module
{
    class MonsterIntrudeDamageRankPanel : IGameHotFixPanelInterface
    {
        
        #region MyRegion

        private RankInfoList<RankInfo> _rankInfoList;
        private HotfixCurrencyLoopScrollView _rankScrollView;
        private PrefabMount _perfabMount;
        
                GameObject _monsterIntrudeDamageRankItem;
        
                UIScrollView _ScrollViewSv;
        
                UIGrid _ScrollViewGrid;
        
                GameObject _NoneTipGo;
        
        #endregion
        
        // 避免和Editor工具冲突
        void GenAwake()
        {
            _perfabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            _monsterIntrudeDamageRankItem = _perfabMount.GetGameObject("MonsterIntrudeDamageRankItem");
            _ScrollViewSv = transform.Find("_Scroll View").GetComponent<UIScrollView>();
            _ScrollViewGrid = transform.Find("_Scroll View/Grid").GetComponent<UIGrid>();
            _NoneTipGo = transform.Find("_NoneTipGo").gameObject;
        }
        #region override
        public override void Awake()
        {
            GenAwake();
            _rankScrollView = _ScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            // 818 and 114 sit in the slots that MonsterIntrudeRankAwardPanel fills from its grid's
            // cell width and height.
            _rankScrollView.ConfigScrollView(_monsterIntrudeDamageRankItem, ArrangeDirection.VERTICAL, 818, 114, 0, 1);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be an object array; any other value makes o null, and indexing it then
            // throws.
            var o = obj as object[];
            _rankInfoList = o[0] as RankInfoList<RankInfo>;
            var arys = new List<HotfixCurrencyLoopBaseInfo>();

            if (_rankInfoList != null && _rankInfoList.list != null)
            {
                foreach (var rankInfo in _rankInfoList.list)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = rankInfo;
                    arys.Add(info);
                }
                _rankScrollView.Init(arys);
                // The list is known to be non-null here, so the tip shows only for an empty list,
                // after the scroll view has been given zero items.
                _NoneTipGo.SetActive(_rankInfoList.list == null || !(_rankInfoList.list.Count > 0));
            }
            else
                _NoneTipGo.SetActive(true);

        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnEnable()
        {
        }

        public override void OnDisable()
        {
        }
        #endregion
    }
}

/*
 * Lists monster intrusion rank rewards in a looping scroll view. Init wraps each
 * MonsterIntrudeAwardDefintion from a list under the "info" key and hands the batch to the scroll
 * view. Awake builds the view with row sizes taken from the grid.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class MonsterIntrudeRankAwardPanel : IGameHotFixPanelInterface
    {
        #region MyRegion

        private HotfixCurrencyLoopScrollView _sv;
        private PrefabMount _perfabMount;
        
                GameObject _monsterIntrudeRankAwardListItem;
        
                UIScrollView _ScrollViewSv;
        
                UIGrid _ScrollViewGrid;
        
        #endregion
        
        // 避免和Editor工具冲突
        void GenAwake()
        {
            _perfabMount = transform.GetComponent<Dalnoro.Mount.PrefabMount>();
            _monsterIntrudeRankAwardListItem = _perfabMount.GetGameObject("MonsterIntrudeRankAwardListItem");
            _ScrollViewSv = transform.Find("_Scroll View").GetComponent<UIScrollView>();
            _ScrollViewGrid = transform.Find("_Scroll View/Grid").GetComponent<UIGrid>();
        }
        #region override
        public override void Awake()
        {
            GenAwake();
            _sv = _ScrollViewSv.gameObject.AddComponent<HotfixCurrencyLoopScrollView>();
            // The cell size is read from the Grid component, so the rows follow the layout set on
            // the grid rather than fixed numbers.
            _sv.ConfigScrollView(_monsterIntrudeRankAwardListItem, ArrangeDirection.VERTICAL, _ScrollViewGrid.cellWidth, _ScrollViewGrid.cellHeight);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be a List of MonsterIntrudeAwardDefintion; a null or other value makes data
            // null, and data.Count then throws.
            var data = obj as List<MonsterIntrudeAwardDefintion>;
            var augs = new List<HotfixCurrencyLoopBaseInfo>();
            for(int i=0;i<data.Count;i++)
            {
                var hc = new HotfixCurrencyLoopBaseInfo();
                hc.hotfixExtendedDict = new Dictionary<string, object>();
                // The "info" key matches the convention MonsterIntrudeDamageRankPanel uses for its
                // row data.
                hc.hotfixExtendedDict["info"] = data[i];
                augs.Add(hc);
            }
            _sv.Init(augs);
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

/*
 * Shows a list of ClothesInfo entries as rows of a recycling scroll view. Awake attaches the
 * scroll view and sets it up from the mounted SkinGetItem prefab and the scene grid's cell size
 * and row length. Init then wraps each entry for that scroll view. Awake must therefore run before
 * Init.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
namespace Dalnoro.Module
{
    public class SkinGetPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _heroListSV;
        private PrefabMount _prefabMount;
        /// <summary>
        /// Reused by every Init; it is cleared first, so rows from an earlier call never carry
        /// over.
        /// </summary>
        private List<HotfixCurrencyLoopBaseInfo> _heroStateList = new List<HotfixCurrencyLoopBaseInfo>();
        public override void Awake()
        {
            _prefabMount = this.gameObject.GetComponent<PrefabMount>();
            maskAlpha = 0.6f;

            _heroListSV = base.transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = _heroListSV.transform.Find("Grid").GetComponent<UIGrid>();
            GameObject item = _prefabMount.GetGameObject(typeof(SkinGetItem).Name);
            HotfixCurrencyLoopBaseItem itemCpt = item.AddComponent<HotfixCurrencyLoopBaseItem>();
            itemCpt.hotfixName = typeof(SkinGetItem).Name;
            // Cell width, height and per-line count come from the UIGrid in the scene, so changing
            // the grid there changes this layout with no code edit.
            _heroListSV.ConfigScrollView(item, ArrangeDirection.Left, grid.cellWidth, grid.cellHeight, 0, (int)grid.maxPerLine, false);
            _heroListSV.isImmediately = true;
            _heroListSV.immediatelyNum = 7;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _heroStateList.Clear();
            // Init expects a List<ClothesInfo>; a null or differently typed argument makes resList
            // null, and the Count access below then throws.
            List<ClothesInfo> resList = obj as List<ClothesInfo>;

            for (int i = 0; i < resList.Count; i++)
            {
                ClothesInfo info = resList[i];

                HotfixCurrencyLoopBaseInfo res = new HotfixCurrencyLoopBaseInfo();
                res.hotfixExtendedDict = new Dictionary<string, object>();
                // Each entry carries its ClothesInfo only under the key "info", so anything
                // reading these entries must use that same key.
                res.hotfixExtendedDict["info"] = info;

                _heroStateList.Add(res);
            }
            _heroListSV.Init(_heroStateList, -1, false);
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

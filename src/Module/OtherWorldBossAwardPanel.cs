/*
 * Lists every damage prize of type 5 in a recycled scroll view, one row per prize definition.
 * Awake builds the scroll view once from the mounted row prefab. Init rebuilds the row data on
 * each open: it flattens all prize lists and pairs each prize with the player's current total boss
 * damage, which the row prefab reads from its extended dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class OtherWorldBossAwardPanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _sv;
        private GameObject                   perfabItem;

        public override void Awake()
        {
            perfabItem = transform.GetComponent<Mount.PrefabMount>().GetGameObject("OtherWorldBossAwardItem");
            _sv        = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            var grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            // The row size comes from the Grid child's cell width and height, so recycled rows
            // line up with the layout set up in the scene.
            _sv.ConfigScrollView(perfabItem, ArrangeDirection.Left, grid.cellWidth, grid.cellHeight, 0f, 1);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            var def = OtherWorldDefined.GetInstance().GetPrizeByType(5);
            var prizeList = new List<OtherWorldPrizeSubDefinition>();
            // Lists are appended in dictionary enumeration order, so rows appear in that order
            // with no sorting.
            foreach (var pair in def.dict)
            {
                prizeList.AddRange(pair.Value);
            }

            var allHurt = OtherWorldManager.allBossHurt;

            var infoList = new List<HotfixCurrencyLoopBaseInfo>();
            for (var i = 0; i < prizeList.Count; i++)
            {
                var info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict           = new Dictionary<string, object>();
                info.hotfixExtendedDict["def"]    = prizeList[i];
                info.hotfixExtendedDict["allHurt"] = allHurt;
                infoList.Add(info);
            }

            _sv.Init(infoList);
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

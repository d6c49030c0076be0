/*
 * Shows two reward lists for a monster activity definition: a horizontal list for its reward group
 * and a vertical list for its kill group, both built from one shared item template. Awake prepares
 * the template, the two scroll views and the description label, so it must run before Init writes
 * to them. Init takes the definition and calls RefreshUI. RefreshUI turns each drop group into
 * list entries, and each entry carries the group's total weight next to its own drop definition.
 */
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.UI;
using System.Collections.Generic;

namespace Dalnoro.Module
{
    public class ActivityMonsterAwardPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Keeps the last definition passed in; a later Init with some other argument reuses it,
        /// and while it is still null Init changes nothing.
        /// </summary>
        ActivityMonsterDefinition def;

        UILabel _desLabel;

        HotfixCurrencyLoopScrollView fixedDropSV;

        HotfixCurrencyLoopScrollView killDropSv;

        public override void Awake()
        {
            // The template gets a hotfix loop item bound to ActivityMonsterAwardItem by type name,
            // and InitAwake runs before the template is handed to either scroll view.
            GameObject itemGo = transform.GetComponent<PrefabMount>().GetGameObject("AwardItem");
            HotfixCurrencyLoopBaseItem itemHotfix = itemGo.AddComponent<HotfixCurrencyLoopBaseItem>();
            itemHotfix.hotfixName = typeof(ActivityMonsterAwardItem).Name;
            itemHotfix.InitAwake();

            fixedDropSV = transform.Find("FixedSV").AddComponent<HotfixCurrencyLoopScrollView>();
            fixedDropSV.ConfigScrollView(itemGo, ArrangeDirection.Horizontal, 130f, 145f, 0f, 1);
            killDropSv = transform.Find("KillSV").AddComponent<HotfixCurrencyLoopScrollView>();
            killDropSv.ConfigScrollView(itemGo, ArrangeDirection.Vertical, 130, 145, 0, 6);
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is ActivityMonsterDefinition)
            {
                def = obj as ActivityMonsterDefinition;
            }
            if (def != null)
            {
                // An empty description leaves the label's current text in place rather than
                // clearing it.
                if (!string.IsNullOrEmpty(def.des))
                {
                    _desLabel.text = def.des;
                }
                RefreshUI();
            }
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

        void RefreshUI()
        {
            // The reward list is refreshed only while its view is active in the hierarchy, but the
            // kill list always is; only the kill list asks its items to show probability.
            if (fixedDropSV.gameObject.activeInHierarchy)
            {
                RefreshSV(fixedDropSV, def.rewardGroup, false);
            }
            RefreshSV(killDropSv, def.killGroup, true);
        }
        void RefreshSV(HotfixCurrencyLoopScrollView sv, uint dropId, bool show)
        {
            // Weights are summed in a first pass so every entry can carry the same total, e.g.
            // weights 2, 3 and 5 give totalWeight 10 in all three entries; an empty group gives
            // total 0 and an empty list.
            var _groupList = DropDefined.GetInstance().GetDropDefinitionList(dropId);
            int _totalWeight = 0;
            for (int i = 0; i < _groupList.Count; i++)
            {
                _totalWeight += _groupList[i].GetDropDefinitionSpecificData().weight;
            }
            List<HotfixCurrencyLoopBaseInfo> dataSource = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < _groupList.Count; i++)
            {
                HotfixCurrencyLoopBaseInfo info = new HotfixCurrencyLoopBaseInfo();
                info.hotfixExtendedDict = new Dictionary<string, object>();
                // The "Info" key is the one the item type reads its data from.
                info.hotfixExtendedDict["Info"] = new ActivityMonsterAwardItemInfo()
                {
                    showProbability = show,
                    def = _groupList[i],
                    totalWeight = _totalWeight
                };
                dataSource.Add(info);
            }
            sv.Init(dataSource);
        }
    }

    /// <summary>
    /// Per-item payload; totalWeight is the sum over the whole group, not this item's weight.
    /// </summary>
    public class ActivityMonsterAwardItemInfo
    {
        public bool showProbability;
        public DropDefinition def;
        public int totalWeight;
    }
}

/*
 * Replaces parts of HeroEnergizeUpgradeNode, the hero rank-up view, and reads and writes its
 * private fields by name through ClassPrivateTool. Awake raises the sort order of both scroll
 * panels, InitHeroInfo attaches or reuses a HeroEnergizeUpgradeNodeExtend panel on the "Extend"
 * child, and OnRankUpSuccess refreshes that panel's skill before the original handler runs.
 * OnRankUpClick validates fetters, level, every cost slot and item stock, while collecting
 * SpObject costs and camp tallies in HotHeroManager. Only when all checks pass does it start
 * HeroRankUp, which waits before sending the rank-up to the server and then hides the effect mask.
 */
using UnityEngine;
using System.Collections;
using Dalnoro.Module;
using Dalnoro.App.Property;
using System.Collections.Generic;
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App.User;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.HeroEnergizeUpgradeNode))]
    class HotHeroEnergizeUpgradeNode
    {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_InitHeroInfo;
        static wxb.Hotfix __Hotfix_OnRankUpSuccess;
        static wxb.Hotfix __Hotfix_OnRankUpClick;

        [ReplaceFunction]
        static void Awake(Module.HeroEnergizeUpgradeNode source)
        {
            // Both the _sv and _itemSv panels get addOrder 7 after the original Awake has set them
            // up.
            __Hotfix_Awake.Invoke(source);

            UIScrollView _itemSv = ClassPrivateTool.GetPrivateField(source, "_itemSv", null) as UIScrollView;

            (ClassPrivateTool.GetPrivateField(source, "_sv", null) as UIScrollView).GetComponent<UIPanel>().addOrder = 7;
            _itemSv.GetComponent<UIPanel>().addOrder = 7;
        }

        [ReplaceFunction]
        static void InitHeroInfo(Module.HeroEnergizeUpgradeNode source)
        {
            __Hotfix_InitHeroInfo.Invoke(source);

            // If the node has no "Extend" child, InitHeroInfo does only what the original does.
            Transform trans = source.transform.Find("Extend");
            if (trans != null)
            {
                Module.HotfixItem extend = trans.GetComponent<Module.HotfixItem>();
                // The component is added only once; later calls reuse it and just rerun Init with
                // the current _heroInfo.
                if (extend == null)
                {
                    extend = trans.AddComponent<Module.HotfixItem>();
                    extend.InitWithHotfixName(typeof(HeroEnergizeUpgradeNodeExtend).Name);
                }
                HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
                (extend.panel as HeroEnergizeUpgradeNodeExtend).Init(_heroInfo);
            }
        }

        [ReplaceFunction]
        static void OnRankUpSuccess(HeroEnergizeUpgradeNode source, HeroInfo info)
        {
            // This is a reference comparison, so only the event for this node's own hero refreshes
            // the extend panel, and that happens before the original handler runs.
            if (ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo == info)
            {
                Transform trans = source.transform.Find("Extend");
                if (trans != null)
                {
                    HotfixItem extend = trans.GetComponent<HotfixItem>();
                    if (extend != null && extend.panel is HeroEnergizeUpgradeNodeExtend)
                    {
                        (extend.panel as HeroEnergizeUpgradeNodeExtend).SetSkill(info);
                    }
                }
            }
            __Hotfix_OnRankUpSuccess.Invoke(source, info);
        }

        [ReplaceFunction]
        static void OnRankUpClick(HeroEnergizeUpgradeNode source, GameObject go)
        {
            // The tally is cleared on every click, so an earlier aborted click does not leak into
            // this one. An early return below can leave it partly filled.
            HotHeroManager.heroRankUpCostTemp.Clear();
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
            Dictionary<int, List<HeroRankSubstituteInfo>> _selectDict = ClassPrivateTool.GetPrivateField(source, "_selectDict", null) as Dictionary<int, List<HeroRankSubstituteInfo>>;
            GameObject _effectMask = ClassPrivateTool.GetPrivateField(source, "_effectMask", null) as GameObject;

            List<SpObject> costList = new List<SpObject>();
            // Looks up the definition for the next rank; for example, rank 3 asks for rank 4. When
            // def is null, nothing beyond the fetter check happens.
            HeroRankUpDefinition def = HeroUpgradeDefined.GetInstance().GetRankUpDef(_heroInfo.unitId, (byte)(_heroInfo.rank + 1));
            //羁绊检测
            if(!HotHeroManager.CheckInFetter(_heroInfo, true))
            {
                return;
            }
            if (def != null)
            {
                // The level requirement is checked before any cost slot.
                if (_heroInfo.level < def.needLevel)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("英雄等级需达到{0}级!"), def.needLevel), 1f);
                    return;
                }
                // GetMin on the original node gives how many cost slots must be filled, and each
                // slot index from 0 up to that count must have an entry in _selectDict.
                int max = (int)ClassPrivateTool.CallPrivateMethod(source, "GetMin", new object[] { def });
                for (int i = 0; i < max; i++)
                {
                    if (!_selectDict.ContainsKey(i))
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("请添加强化消耗的英雄!"), 1f);
                        return;
                    }

                    List<HeroRankSubstituteInfo> items = _selectDict[i];
                    int costCount = 0;
                    for (int j = 0; j < items.Count; j++)
                    {
                        // A selected hero counts as one cost of Type 7 keyed by its uid. An entry
                        // without a hero adds selectNum substitute costs of Type 5 keyed by the
                        // entry's camp.
                        if (items[j].heroInfo != null)
                        {
                            SpObject spObject = new SpObject();
                            spObject.Insert("Type", (byte)7);
                            spObject.Insert("CostId", items[j].heroInfo.uid);
                            costList.Add(spObject);
                            costCount++;
                            // Slots whose heroCamps entry is 0 also record the camp in the tally,
                            // using the hero's own rank for real heroes and the slot's heroRanks
                            // value for substitutes.
                            if (def.heroCamps[i] == 0)
                            {
                                HotHeroManager.AddCostTemp(items[j].heroInfo.definition.camp, items[j].heroInfo.rank, 1);
                            }
                        }
                        else
                        {
                            for (int q = 0; q < items[j].selectNum; q++)
                            {
                                SpObject spObject = new SpObject();
                                spObject.Insert("Type", (byte)5);
                                spObject.Insert("CostId", items[j].camp);
                                costList.Add(spObject);
                                costCount++;
                                if (def.heroCamps[i] == 0)
                                {
                                    HotHeroManager.AddCostTemp(items[j].itemInfo.definition.camp, def.heroRanks[i], 1);
                                }
                            }
                        }
                    }
                    // Example: costs[i] = 3 with one hero plus a substitute of selectNum 1 gives
                    // costCount 2, so the tip shows and nothing is sent. A count above the cost
                    // passes.
                    if (costCount < def.costs[i])
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("请添加强化消耗的英雄!"), 1f);
                        return;
                    }
                }

                if (def.itemIds != null && def.itemCosts != null)
                {
                    // Only pairs up to the shorter array are checked; for example, 3 ids with 2
                    // costs check only the first two items.
                    max = Mathf.Min(def.itemIds.Length, def.itemCosts.Length);
                    for (int i = 0; i < max; i++)
                    {
                        uint _itemId = def.itemIds[i];
						if (ItemManager.GetItemCount(_itemId) < def.itemCosts[i])
						{
                            // When ShowGetPanel returns false, the shortage tip names the item;
                            // either way the first short item ends the click.
                            if (!CostManager.ShowGetPanel(_itemId))
                            {
                                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足!"), ItemDefined.GetInstance().GetItemName(_itemId)), 1f);
                            }
							return;
						}
                    }
                }

                // The mask stays on until HeroRankUp finishes, and _time stores the click moment
                // on the node.
                _effectMask.SetActive(true);
                ClassPrivateTool.SetPrivateField(source, "_time", Time.time, null);
                Coroutine _upCoroutine = ClassPrivateTool.GetPrivateField(source, "_upCoroutine", null) as Coroutine;

                // A running rank-up coroutine is stopped before the new one starts, so only the
                // latest click's coroutine reaches the server call.
                if (_upCoroutine != null)
                {
                    _upCoroutine.StopCoroutineInvoke();
                    _upCoroutine = null;
                    ClassPrivateTool.SetPrivateField(source, "_upCoroutine", _upCoroutine, null);
                }
                _upCoroutine = HeroRankUp(source, costList).StartCoroutineInvoke();
                ClassPrivateTool.SetPrivateField(source, "_upCoroutine", _upCoroutine, null);
                // ShowEffect starts right after the coroutine is launched, so the effect runs
                // during the delay.
                ClassPrivateTool.CallPrivateMethod(source, "ShowEffect");
            }
        }

        /// <summary>
        /// Reads the mask and hero before waiting, sends UpRankToServer 1.2 seconds later with the
        /// costs collected on click, then hides the mask.
        /// </summary>
        private static IEnumerator HeroRankUp(Module.HeroEnergizeUpgradeNode source, List<SpObject> costList)
        {
            GameObject _effectMask = ClassPrivateTool.GetPrivateField(source, "_effectMask", null) as GameObject;
            HeroInfo _heroInfo = ClassPrivateTool.GetPrivateField(source, "_heroInfo", null) as HeroInfo;
			yield return new WaitForSeconds(1.2f);
            HeroManager.UpRankToServer(_heroInfo.uid, costList);
            _effectMask.SetActive(false);
        }
    }
}

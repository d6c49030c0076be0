/*
 * Lists the gemstones that can be chosen for one part and slot of a hero, and opens the set panel
 * for the one clicked. Init picks the source list: a fixed, lazily built list when the hero's
 * passHotData has a FairArena key, otherwise the bag's gemstone section. It then collects the gem
 * types already in that part, sorts, and wraps each gem whose group definition allows the part
 * into a loop-list entry. GemSort and the entries share typeListTemp, so it is rebuilt before
 * sorting. The panel closes on a wear event or on a FairArena gem change.
 */
using Dalnoro.App.FairArena;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dalnoro.App.Utils;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Mount;
using Dalnoro.UI;
using Dalnoro.Defined;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class GemstoneSelectPanel : IGameHotFixPanelInterface
    {
        private GameObject _noLabel;
        private HotfixCurrencyLoopScrollView _svList;
        PrefabMount _prefabMount;
        private HeroInfo _heroInfo;
        byte _part;
        int _index;

        /// <summary>
        /// Gem types already present in the current part; rebuilt on every Init and read by GemSort
        /// and by the repeat flag.
        /// </summary>
        List<uint> typeListTemp = new List<uint>();
        public override void Awake()
        {
            maskClickClose = false;
            _noLabel = transform.Find("NoLabel").gameObject;
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            GameObject gemstoneSelectItem = _prefabMount.GetGameObject("GemstoneSelectItem");
            _svList.ConfigScrollView(gemstoneSelectItem, ArrangeDirection.Vertical, 130, 130, 0, 6);
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            // Expected layout: [0] HeroInfo, [1] byte part, [2] int slot index.
            if (obj is object[])
            {
                var paramList = obj as object[];
                _heroInfo = paramList[0] as HeroInfo;
                _part = (byte)paramList[1];
                _index = (int)paramList[2];
            }
            List<ItemInfo> gemList;
            if (_heroInfo.passHotData.ContainsKey("FairArena"))
            {
                // Built once per panel instance and then reused; each configured gem that has both
                // a group and an item definition becomes a single-count ItemInfo.
                if (fairGemListAll == null)
                {
                    fairGemListAll = new List<ItemInfo>();
                    var fairGems = FairArenaDefined.GetInstance().gemList;
                    foreach (var item in fairGems)
                    {
                        var gemGroupDef = GemstoneDefined.GetInstance().GetGemstoneGroupDefinition(item.id);
                        var itemDef = ItemDefined.GetInstance().GetItemDefinition(item.id);
                        if (gemGroupDef != null && itemDef != null)
                        {
                            var itemInfo = new ItemInfo() { itemId = item.id, count = 1 };
                            fairGemListAll.Add(itemInfo);
                        }
                    }
                }
                gemList = fairGemListAll;
            }
            else
            {
                gemList = ItemManager.GetItemListBySection(ItemSection.Gemstone);
            }

            typeListTemp.Clear();
            // The hero's emptyHotObject holds the per-part gemstone lists under "Gem". With no
            // entry, or no matching part, typeListTemp stays empty and no gem is flagged as a
            // repeat.
            if (_heroInfo.emptyHotObject != null && _heroInfo.emptyHotObject.TryGetValue("Gem", out var partObject))
            {
                var partInfo = (partObject as List<EquipGemstonePartInfo>).Find(p => p.part == _part);
                if (partInfo != null)
                {
                    for (int i = 0; i < partInfo.list.Count; i++)
                    {
                        typeListTemp.Add((uint)partInfo.list[i].def.type);
                    }
                }
            }
            // Sorting happens in place on gemList.
            gemList.Sort(GemSort);


            var baseInfos = new List<HotfixCurrencyLoopBaseInfo>();
            for (int i = 0; i < gemList.Count; i++)
            {
                var itemInfo = gemList[i];
                var def = GetGemstoneDefinition(itemInfo);
                // Gems with no group definition, or whose partList lacks this part, are left out.
                if (def != null && def.partList.Contains(_part))
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new Dictionary<string, object>();
                    info.hotfixExtendedDict["def"] = def;
                    info.hotfixExtendedDict["info"] = itemInfo;
                    // Stored as a boxed int; GemstoneSelectItem casts it back with (int).
                    info.hotfixExtendedDict["repeat"] = typeListTemp.Contains((uint)def.type) ? 1 : 0;
                    baseInfos.Add(info);
                }
            }
            // The empty hint shows only when no gem fits the part.
            _noLabel.SetActive(baseInfos.Count <= 0);
            _svList.Init(baseInfos);
        }
        List<ItemInfo> fairGemListAll;
        /// <summary>
        /// Order: gems whose type is not yet in the part come first, then higher quality, then
        /// higher item id. With type 3 already present, an unflagged quality-2 gem sorts before a
        /// flagged quality-5 gem; between two unflagged quality-4 gems, id 120 comes before id 110.
        /// </summary>
        int GemSort(ItemInfo x, ItemInfo y)
        {
            var xDef = GetGemstoneDefinition(x);
            var ydef = GetGemstoneDefinition(y);
            bool xIsEquip = xDef != null && typeListTemp.Contains((uint)xDef.type);
            bool yIsEquip = ydef != null && typeListTemp.Contains((uint)ydef.type);
            if (!xIsEquip && yIsEquip)
            {
                return -1;
            }
            if (xIsEquip && !yIsEquip)
            {
                return 1;
            }
            if (x.definition.quality < y.definition.quality)
            {
                return 1;
            }
            if (x.definition.quality > y.definition.quality)
            {
                return -1;
            }
            if (x.itemId < y.itemId)
            {
                return 1;
            }
            if (x.itemId > y.itemId)
            {
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Caches the group definition in the item's emptyHotObject under "Gem", so repeated sort
        /// comparisons look it up once per item. A cached null is returned as null without a new
        /// lookup.
        /// </summary>
        private GemstoneGroupDefinition GetGemstoneDefinition(ItemInfo itemInfo)
        {
            if (itemInfo.emptyHotObject == null)
            {
                itemInfo.emptyHotObject = new Dictionary<string, object>();
            }
            else
            {

                if (itemInfo.emptyHotObject.TryGetValue("Gem", out var def))
                {
                    return def as GemstoneGroupDefinition;
                }
            }
            var groupDef = GemstoneDefined.GetInstance().GetGemstoneGroupDefinition(itemInfo.itemId);
            itemInfo.emptyHotObject["Gem"] = groupDef;
            return groupDef;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            // Mirrors OnEnable, so the handlers are not added twice when the panel reopens.
            _svList.OnItemSelectEvent -= OnItemSelectEvent;
            GemstoneManager.OnWearGemstone -= OnWearGemstone;
            FairArenaManager.OnHeroGemsStoneChange -= OnGemCHange;

        }

        public override void OnEnable()
        {
            _svList.OnItemSelectEvent += OnItemSelectEvent;
            GemstoneManager.OnWearGemstone += OnWearGemstone;
            FairArenaManager.OnHeroGemsStoneChange += OnGemCHange;
        }

        private void OnWearGemstone(HeroInfo obj)
        {
            // Any wear event closes the list, whichever hero it reports.
            UIManager.HideModule(HotfixUIModuleName.GemstoneSelectPanel, true);
        }
        private void OnGemCHange()
        {
            UIManager.HideModule(HotfixUIModuleName.GemstoneSelectPanel, true);
        }
        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            // Cells whose panel is not a GemstoneSelectItem are ignored. The set panel receives
            // the hero, part, slot index and chosen ItemInfo, in that order.
            var select = go.GetComponent<HotfixCurrencyLoopBaseItem>().panel as GemstoneSelectItem;
            if (select != null)
            {
                UIManager.ShowModule(HotfixUIModuleName.GemstoneSetPanel, new object[] { _heroInfo, _part, _index, select.itemInfo });
            }
        }

        public override void Start()
        {

        }
    }
}

/*
 * Shows the gemstones socketed in one equipment part of a hero, one slot for each child of Grid.
 * Init stores the hero and the part. RefreshUI reads the hero's gem data, looks up the entry for
 * that part and gives each slot the gem whose index matches the slot's position. Slots with no
 * matching gem are initialised with null and show their empty state. The same happens to every
 * slot when the hero has no gem data for the part.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.FairArena;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using hot;

namespace Dalnoro.Module
{
    public class FairArenaHeroGemstoneGroup : IGameHotFixItemInterface
    {
        List<FairArenaHeroMainGemstoneItem> _itemList = new List<FairArenaHeroMainGemstoneItem>();
        UIGrid _grid;

        byte _part;
        GameObject _haveEffect;

        HeroInfo _heroInfo;

        public override void Awake()
        {
            _grid = transform.Find("Grid").GetComponent<UIGrid>();

            Transform gridTrans = _grid.transform;

            for (int i = 0; i < gridTrans.childCount; i++)
            {
                // Each child gets a HotfixItem running FairArenaHeroMainGemstoneItem. A slot's
                // position here is the index a gem must carry to appear in that slot.
                HotfixItem hotfix = gridTrans.GetChild(i).GetOrAddHComponent<HotfixItem>();
                if (hotfix.panel == null)
                    hotfix.InitWithHotfixName(typeof(FairArenaHeroMainGemstoneItem).Name);

                FairArenaHeroMainGemstoneItem item = hotfix.panel as FairArenaHeroMainGemstoneItem;
                _itemList.Add(item);
            }
            _haveEffect = transform.Find("HaveEffect").gameObject;
        }

        public void Init(HeroInfo heroInfo, byte part)
        {
            _heroInfo = heroInfo;
            _part = part;
            RefreshUI();
        }

        void RefreshUI()
        {
            List<EquipGemstoneInfo> infos = null;
            object partInfosob;
            // Gem data is kept in the hero's emptyHotObject under the key "Gem" as a list of
            // per-part entries. When the key or the part entry is missing, infos stays null.
            if (_heroInfo.emptyHotObject != null &&
                _heroInfo.emptyHotObject.TryGetValue("Gem", out partInfosob))
            {
                List<EquipGemstonePartInfo> partInfoList = partInfosob as List<EquipGemstonePartInfo>;

                EquipGemstonePartInfo partInfo = partInfoList.Find(p => p.part == _part);
                if (partInfo != null)
                {
                    infos = partInfo.list;
                }

            }

            int index = 0;
            if (_itemList != null && _itemList.Count > 0)
            {
                while (index < _itemList.Count)
                {
                    FairArenaHeroMainGemstoneItem item = GetItem(index);
                    if (infos != null)
                    {
                        // Every gem in the part's list must be a FairEquipGemestoneInfo, because
                        // the cast runs on each entry searched. With gems at index 0 and 2 and
                        // three slots, slots 0 and 2 show gems and slot 1 gets null.
                        EquipGemstoneInfo info = infos.Find(p => ((FairEquipGemestoneInfo)p).index == index);
                        item.Init(info);
                    }
                    else
                    {
                        item.Init(null);
                    }
                    index++;
                }
            }



            // The have-effect marker is hidden on every refresh.
            _haveEffect.SetActive(false);
        }

        FairArenaHeroMainGemstoneItem GetItem(int index)
        {
            if (index < _itemList.Count)
            {
                FairArenaHeroMainGemstoneItem item = _itemList[index];
                item.gameObject.SetActive(true);
                return item;
            }
            else
            {
                return null;
            }
        }
        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            foreach (FairArenaHeroMainGemstoneItem item in _itemList)
            {
                UIEventListener.Get(item.gameObject).onClick -= OnClickStone;
            }
        }

        public override void OnEnable()
        {
            foreach (FairArenaHeroMainGemstoneItem item in _itemList)
            {
                UIEventListener.Get(item.gameObject).onClick += OnClickStone;
            }
        }

        void OnClickStone(GameObject go)
        {

        }

        public override void Start()
        {

        }
    }
}

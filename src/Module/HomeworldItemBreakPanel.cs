/*
 * Panel for breaking down one furniture piece into items. Init reads the furniture info and fills
 * in its name, type and level attributes. It then totals what breaking would return into a
 * dictionary and shows one pooled return icon per entry. The break button sends a request for this
 * one piece. The panel listens for the break event only while enabled and closes itself once the
 * broken list contains the info it is showing.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    class HomeworldItemBreakPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Main furniture icon, taken from the pool in OnEnable and returned in OnDisable.
        /// </summary>
        CommonIcon _Icon;
        HomeworldFurnitureInfo _furnitureInfo;

        UIGrid _returnGrid;
        GameObject _returnItemPrefab;
        /// <summary>
        /// Return icons created so far. They are reused across refreshes and never removed, only
        /// hidden.
        /// </summary>
        public List<HomeworldBreakGetIcon> returnItemList = new List<HomeworldBreakGetIcon>();

        UILabel _costLabel;
        ItemIconLoad _costItemIcon;
        private GameObject _BreakBtn;
        private UILabel _nameLabel;
        private UILabel _typeLabel;
        private UILabel _attrLabel;

        /// <summary>
        /// Scratch totals of item id to count, cleared before each calculation.
        /// </summary>
        Dictionary<uint, uint> _costCountTemp = new Dictionary<uint, uint>();

        void GenAwake()
        {
            _costLabel = transform.Find("BreakGroup/_costLabel").GetComponent<UILabel>();
            _costItemIcon = transform.Find("BreakGroup/_costItemIcon").AddComponent<ItemIconLoad>();
            _BreakBtn = transform.Find("BreakGroup/_BreakBtn").gameObject;
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _typeLabel = transform.Find("typeLabel/_typeLabel").GetComponent<UILabel>();
            _attrLabel = transform.Find("_attrLabel").GetComponent<UILabel>();
        }
		public override void Awake()
		{
			maskClickClose = false; 

            GenAwake();

            _returnGrid = transform.Find("BreakGroup/Grid").GetComponent<UIGrid>();
            // The prefab for each return icon is looked up on the panel's prefab mount under this
            // name.
            _returnItemPrefab = transform.GetComponent<Mount.PrefabMount>().GetGameObject("HomeworldBreakGetIcon");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _furnitureInfo = obj as HomeworldFurnitureInfo;
            var def = HomeworldDefined.GetInstance().GetFurnitureDef(_furnitureInfo.id);

            // Picks the level definition whose level matches the piece's current level, for the
            // attribute text.
            var expDef = _furnitureInfo.Def.levelDefs.Find(p => p.level == _furnitureInfo.level);

            _nameLabel.text = _furnitureInfo.Def.name;
            _typeLabel.text = FurnitureType.GetName(_furnitureInfo.Def.type);
            _attrLabel.text = HomeworldDefined.GetInstance().GetAttrShow(expDef, true);

            _costItemIcon.gameObject.SetActive(false);
            _costLabel.gameObject.SetActive(false);

            // CalcBreakReturnItems only adds to the dictionary, so old totals must be cleared
            // first.
            _costCountTemp.Clear();
            CalcBreakReturnItems(_furnitureInfo, _costCountTemp);
            RefreshReturnItems(_costCountTemp);

            // The grid is repositioned after icons are shown or hidden so it lays out only the
            // active ones.
            _returnGrid.Reposition();

            HotCommonIcon.InitFurniture(_Icon, _furnitureInfo);
        }

        /// <summary>
        /// Totals what breaking a piece returns: the fragments for its quality and current level,
        /// plus every upgrade cost paid to reach that level. Counts for the same item id are
        /// summed. For example, a level 3 piece adds the fragments for level 3, then the costs
        /// listed at levels 2 and 1. A level 1 piece returns fragments only.
        /// </summary>
        public static void CalcBreakReturnItems(HomeworldFurnitureInfo furnitureInfo, Dictionary<uint, uint> costCountTemp)
        {
            var returnDef = HomeworldDefined.GetInstance().GetExpDef((uint)furnitureInfo.Def.quality, furnitureInfo.level);
            
            if (costCountTemp.ContainsKey(returnDef.fragmentId))
            {
                costCountTemp[returnDef.fragmentId] += returnDef.fragmentNum;
            }
            else
            {
                costCountTemp[returnDef.fragmentId] = returnDef.fragmentNum;
            }

            for (int i = (int)furnitureInfo.level - 1; i >= 1; i--)
            {
                var costDef = HomeworldDefined.GetInstance().GetExpDef((uint)furnitureInfo.Def.quality, (uint)i);
                // Levels that have no upgrade cost add nothing.
                if (costDef.levelUpCostId == null || costDef.levelUpCostId.Length == 0) continue;

                for (int j = 0; j < costDef.levelUpCostId.Length; j++)
                {
                    if (costCountTemp.ContainsKey(costDef.levelUpCostId[j]))
                    {
                        costCountTemp[costDef.levelUpCostId[j]] += costDef.levelUpCostNum[j];
                    }
                    else
                    {
                        costCountTemp[costDef.levelUpCostId[j]] = costDef.levelUpCostNum[j];
                    }
                }
            }
        }

        void RefreshReturnItems(Dictionary<uint, uint> costCountTemp)
        {
            int i = 0;
            foreach(var kvPair in costCountTemp)
            {
                // The loop index runs 0, 1, 2 in order, so GetReturnItem is never asked for an
                // index beyond the list's count.
                var icon = GetReturnItem(i);
                icon.gameObject.SetActive(true);
                icon.Init(kvPair.Key, (int)kvPair.Value);

                i++;
            }
            // Icons left over from an earlier, longer result are hidden.
            for (int j = i; j < returnItemList.Count; j++)
            {
                returnItemList[j].gameObject.SetActive(false);
            }
        }

        HomeworldBreakGetIcon GetReturnItem(int index)
        {
            if(returnItemList.Count > index)
            {
                return returnItemList[index];
            }
            else if (returnItemList.Count == index)
            {
                var item = NGUITools.AddChild(_returnGrid.gameObject, _returnItemPrefab).GetOrAddHComponent<HotfixItem>();
                item.InitWithHotfixName(typeof(HomeworldBreakGetIcon).Name);
                returnItemList.Add(item.panel as HomeworldBreakGetIcon);
                return returnItemList[index];
            }
            // An index past the end logs an error and returns null.
            Debug.LogError("没有处理");
            return null;
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }
		
        public override void Start()
        {
        }
        
        public override void OnDisable()
        {
            UIEventListener.Get(_BreakBtn).onClick -= OnClickBreak;

            if (_Icon != null)
            {
                GameObjectPoolManager.ManualDropToCache(_Icon);
                _Icon = null;
            }
            // Unsubscribing here means a break result that arrives while the panel is hidden is
            // ignored.
            HomeworldManager.OnFurnitureBreak -= OnItemBreak;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_BreakBtn).onClick += OnClickBreak;

            if (_Icon == null)
            {
                _Icon = GameObjectPoolManager.iconCache.AddComponent(transform.Find("Icon").gameObject);
            }

            HomeworldManager.OnFurnitureBreak += OnItemBreak;
        }

        private void OnClickBreak(GameObject btn)
        {

            PropertyManager.OpenGet();
            // The result is not handled here but arrives through OnFurnitureBreak in OnItemBreak.
            HomeworldManager.ReqBreakFurniture(new List<HomeworldFurnitureInfo>() { _furnitureInfo });
        }

        private void OnItemBreak(List<HomeworldFurnitureInfo> list)
        {
            foreach (var item in list)
            {
                // Only the piece this panel shows triggers the success tip and closes the panel.
                if (item == _furnitureInfo)
                {
                    PropertyManager.ShowItemList("");
                    UIManager.ShowFloatTips(LangDefined.GetText("分解成功"));
                    UIManager.HideModule(HotfixUIModuleName.HomeworldItemBreakPanel);
                }
            }
        }
    }
}

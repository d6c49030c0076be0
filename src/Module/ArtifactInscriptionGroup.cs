using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// One sequence of inscription stones in ArtifactInscriptionPanel: an item per stone, made
    /// from the ArtifactInscriptionItem prefab the panel hands over. Groups made at runtime
    /// (isAdd) are placed after the group before them, with an arrow from it.
    /// </summary>
    public class ArtifactInscriptionGroup : IGameHotFixItemInterface
    {
        public GameObject ArtifactInscriptionItem;
        public bool isAdd;
        public UIEventListener.VoidDelegate callBack;
        public ArtifactInscriptionListInfo info;

        /// <summary>
        /// How many stones the group shows; the next group's arrow starts from it.
        /// </summary>
        public int pos;

        /// <summary>
        /// Backgrounds alternate from one group to the next.
        /// </summary>
        public bool IsShowBg = true;

        private readonly List<ArtifactInscriptionItem> _items = new List<ArtifactInscriptionItem>();
        private Transform _grid;
        private GameObject _bg;
        private GameObject _arrow;
        private GameObject _branchArrow;
        private float _width = 200f;
        private float _itemHeight = 120f;

        public override void Awake()
        {
            _grid = transform.Find("Grid");
            _bg = transform.Find("Bg").gameObject;
            _arrow = transform.Find("Arrow").gameObject;
            _branchArrow = transform.Find("Arrow/Branch").gameObject;
            UIData data = transform.GetComponent<UIData>();
            if (data != null)
            {
                _width = data.GetValueByKey("Width", _width);
                _itemHeight = data.GetValueByKey("ItemHeight", _itemHeight);
            }
            _arrow.SetActive(false);
        }

        public void Init(ArtifactInscriptionListInfo info, EquipInscriptionInfo equipInscription)
        {
            this.info = info;
            pos = info.list.Count;
            for (int i = 0; i < info.list.Count; i++)
            {
                ArtifactInscriptionItem item = GetItem(i);
                item.gameObject.SetActive(true);
                // Stones are stacked around the group's middle: one stone sits on it.
                item.transform.localPosition = new Vector3(0, ((info.list.Count - 1) / 2f - i) * _itemHeight, 0);
                item.Init(info.list[i], IsActive(info.list[i], equipInscription));
                item.SetSelect(false);
            }
            for (int i = info.list.Count; i < _items.Count; i++)
            {
                _items[i].gameObject.SetActive(false);
            }
        }

        public void UpdateInfo(EquipInscriptionInfo equipInscription)
        {
            for (int i = 0; i < info.list.Count && i < _items.Count; i++)
            {
                _items[i].SetActivation(IsActive(info.list[i], equipInscription));
            }
        }

        public void SetPos(Vector3 lastPos, bool lastShowBg)
        {
            transform.localPosition = new Vector3(lastPos.x + _width, lastPos.y, lastPos.z);
            IsShowBg = !lastShowBg;
            _bg.SetActive(IsShowBg);
        }

        /// <summary>
        /// Shows the arrow from the group before; it forks or joins when that group holds a
        /// different number of stones.
        /// </summary>
        public void SetArrow(int lastCount)
        {
            _arrow.SetActive(true);
            _branchArrow.SetActive(lastCount != pos);
        }

        /// <summary>
        /// The group's active stone takes the selection; with none active, the selection stays,
        /// and the first stone of all is taken when nothing is selected yet.
        /// </summary>
        public ArtifactInscriptionItem GetSelectItem(ArtifactInscriptionItem selectItem)
        {
            for (int i = 0; i < info.list.Count && i < _items.Count; i++)
            {
                if (_items[i].isActive)
                {
                    return _items[i];
                }
            }
            if (selectItem == null && _items.Count > 0 && info.list.Count > 0)
            {
                return _items[0];
            }
            return selectItem;
        }

        private static bool IsActive(ArtifactInscriptionInfo stone, EquipInscriptionInfo equipInscription)
        {
            return equipInscription != null && equipInscription.activationList.Contains(stone.def.stoneId);
        }

        private ArtifactInscriptionItem GetItem(int index)
        {
            if (index < _items.Count)
            {
                return _items[index];
            }
            GameObject go = NGUITools.AddChild(_grid.gameObject, ArtifactInscriptionItem);
            HotfixItem hotfixItem = go.GetComponent<HotfixItem>();
            if (hotfixItem == null)
            {
                hotfixItem = go.AddComponent<HotfixItem>();
            }
            if (hotfixItem.panel == null)
            {
                hotfixItem.InitWithHotfixName(typeof(ArtifactInscriptionItem).Name);
            }
            ArtifactInscriptionItem item = hotfixItem.panel as ArtifactInscriptionItem;
            UIEventListener.Get(go).onClick += OnItemClick;
            _items.Add(item);
            return item;
        }

        private void OnItemClick(GameObject go)
        {
            if (callBack != null)
            {
                callBack(go);
            }
        }
    }
}

// Stand-in for the client's HeroEquipGroup: the equipment slots of a hero; its parts are filled on Awake.
// While shown, a tap on a slot reaches OnItemClick and its wear button puts the best equipment on the hero
// (HeroManager.HeroOneKeyWearEquip); the wear button's handler name is the stand-in's own.
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEquipGroup : MonoBehaviour
    {
        private void Awake()
        {
            ViewParts.Fill(this);
            _equipItemList.AddRange(GetComponentsInChildren<HeroEquipIconItem>(true));
        }
        public void Init(HeroInfo heroInfo)
        {
            _heroInfo = heroInfo;
            RefreshEquip();
        }
        public void OnDisable()
        {
            UIEventListener.Get(_wearButton).onClick -= OnWearButtonClick;
            foreach (HeroEquipIconItem item in _equipItemList)
            {
                UIEventListener.Get(item.gameObject).onClick -= OnItemClick;
            }
        }
        public void OnEnable()
        {
            UIEventListener.Get(_wearButton).onClick += OnWearButtonClick;
            foreach (HeroEquipIconItem item in _equipItemList)
            {
                UIEventListener.Get(item.gameObject).onClick += OnItemClick;
            }
        }
        // The slot tapped opens the equipment switch for the hero and the piece worn there.
        public void OnItemClick(GameObject go)
        {
            HeroEquipIconItem item = go.GetComponent<HeroEquipIconItem>();
            UIManager.ShowModule("EquipSwitchPanel", new object[] { null, _heroInfo, item.Info });
        }
        private void OnWearButtonClick(GameObject go)
        {
            HeroManager.HeroOneKeyWearEquip(_heroInfo);
        }
        // Each slot shows the hero's piece of its part (the slots are parts 1, 2, ... in order).
        private void RefreshEquip()
        {
            if (_heroInfo == null)
            {
                return;
            }
            for (int i = 0; i < _equipItemList.Count; i++)
            {
                byte part = (byte)(i + 1);
                _equipItemList[i].Init(_heroInfo, _heroInfo.GetEquipInfoByPart(part), part);
            }
        }
        private List<HeroEquipIconItem> _equipItemList = new List<HeroEquipIconItem>();
        private HeroInfo _heroInfo;
        private GameObject _unloadButton;
        private GameObject _wearButton;
    }
}

// Stand-in for the client's HeroEquipGroup: the equipment slots of a hero; its parts are filled on Awake.
// Left empty: OnDisable, OnEnable (Unity messages), OnItemClick (click handler), RefreshEquip (drawing).
using System.Collections.Generic;
using Dalnoro.App.Property;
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
        { }
        public void OnEnable()
        { }
        public void OnItemClick(GameObject go)
        { }
        private void RefreshEquip()
        { }
        private List<HeroEquipIconItem> _equipItemList = new List<HeroEquipIconItem>();
        private HeroInfo _heroInfo;
        private GameObject _unloadButton;
        private GameObject _wearButton;
    }
}

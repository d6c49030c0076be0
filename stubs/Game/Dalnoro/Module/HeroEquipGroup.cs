// Stand-in for the client's HeroEquipGroup: holds the fields the hot-fix reads.
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEquipGroup : MonoBehaviour
    {
        public void Init(HeroInfo heroInfo)
        { }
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

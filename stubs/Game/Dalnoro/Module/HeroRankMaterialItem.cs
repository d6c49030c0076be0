// Stand-in for the client's UI component HeroRankMaterialItem: kept to what the hot-fix uses.
// Left empty: OnItemClick (src's patch replaces it whole).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroRankMaterialItem : MonoBehaviour
    {
        public virtual void OnItemClick(GameObject go)
        {
        }

        private List<HeroSelectItemInfo> _canSelectList;

        private byte _needCamp;

        private uint _needHero;

        private uint _needNum;

        private HeroRankGroup _rankGroup;

        private List<HeroSelectItemData> _selectList = new List<HeroSelectItemData>();

        // The hero picker's answer: the heroes chosen for this material.
        private void OnHeroSelect(object data, List<HeroSelectItemData> list)
        {
            _selectList = list;
        }

        // A hero fits this material when it is the needed hero (if one is named) and of the needed camp (if one is named).
        private bool IsCanSelect(HeroInfo info, bool isSelect)
        {
            return (_needHero == 0 || info.unitId == _needHero) && (_needCamp == 0 || info.definition.camp == _needCamp);
        }

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _rankGroup = transform.Find("rankGroup").GetComponent<HeroRankGroup>();
        }
    }
}

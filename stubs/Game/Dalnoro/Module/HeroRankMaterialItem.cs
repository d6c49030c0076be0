// Stand-in for the client's UI component HeroRankMaterialItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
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

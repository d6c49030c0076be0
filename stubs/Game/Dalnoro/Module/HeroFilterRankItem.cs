// Stand-in for the client's UI component HeroFilterRankItem: kept to what the hot-fix uses.
// Left empty: Init (drawing: the rank label of the ranks below the awakened ones, whose text src does not set).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroFilterRankItem : MonoBehaviour
    {
        public virtual void Init(List<int> list)
        {
        }

        private UILabel _rankLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _rankLabel = transform.Find("rankLabel").GetComponent<UILabel>();
        }
    }
}

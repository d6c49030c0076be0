// Stand-in for the client's UI component FightHeroBuffItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Effect;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class FightHeroBuffItem : MonoBehaviour
    {
        private UILabel _nameLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        }

        public virtual void Init(BuffDefinition buffDefinition, List<BuffFightEffect> buffList)
        {
            if (_nameLabel != null && buffDefinition != null)
            {
                _nameLabel.text = buffDefinition.name as string;
            }
        }
    }
}

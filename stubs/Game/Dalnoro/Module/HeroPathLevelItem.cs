// Stand-in for the client's UI component HeroPathLevelItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPathLevelItem : MonoBehaviour
    {
        public virtual void RefreshUI()
        {
        }

        public void ChangeStatus(int status)
        {
        }

        private void GetShowHero()
        {
        }

        private HeroPathDefinition _def;

        private HeroPathLevelLine _line;

        private UILabel _nameLabel;

        private UIModelView _normalModel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            _normalModel = transform.Find("normalModel").GetComponent<UIModelView>();
        }
    }
}

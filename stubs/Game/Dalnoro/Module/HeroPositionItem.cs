// Stand-in for the client's UI component HeroPositionItem: kept to what the hot-fix uses.
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroPositionItem : MonoBehaviour
    {
        public virtual void Init(HeroInfo info)
        {
            heroInfo = info;
        }

        public virtual void Clear()
        {
            heroInfo = null;
        }

        public HeroInfo heroInfo;

        private UIModelView _model;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _model = transform.Find("model").GetComponent<UIModelView>();
        }
    }
}

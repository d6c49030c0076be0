// Stand-in for the client's UI component DeadlyTrainShowItem: kept to what the hot-fix uses.
// Left empty: InitWithParams (drawing of the row).
using Dalnoro.App.Property;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    public class DeadlyTrainShowItem : MonoBehaviour
    {
        public virtual void InitWithParams()
        {
        }

        public HeroInfo heroInfo;

        private UILabel _power;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _power = transform.Find("power").GetComponent<UILabel>();
        }
    }
}

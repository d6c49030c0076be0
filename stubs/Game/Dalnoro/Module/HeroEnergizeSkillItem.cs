// Stand-in for the client's UI component HeroEnergizeSkillItem: its parts are filled on Awake; kept to what the hot-fix uses.
// A click on the item reaches OnCliickSkillItem, wired on Awake.
// Left empty: OnCliickSkillItem (drawing: the skill's tips shown on a click).
using System;
using System.Collections.Generic;
using Dalnoro.App.Property;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroEnergizeSkillItem : MonoBehaviour
    {
        private UITexture _icon;
        private GameObject _effect;
        private GameObject _lock;
        private HeroInfo _heroInfo;

        private void Awake()
        {
            ViewParts.Fill(this);
            UIEventListener.Get(gameObject).onClick += OnCliickSkillItem;
        }

        public virtual void Init(HeroInfo heroInfo, byte rank)
        {
            _heroInfo = heroInfo;
        }

        public virtual void OnCliickSkillItem(GameObject go)
        {
        }
    }
}

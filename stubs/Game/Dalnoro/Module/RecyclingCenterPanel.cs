// Stand-in for the client's RecyclingCenterPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
using System.Collections.Generic;
using System;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class RecyclingCenterPanel : BasePanel
    {
        private GuildCampHeroSelectList _list;
        private List<HeroInfo> _leftHeroList;
        private System.Action OnItemReturn;

        public System.Collections.Generic.List<Dalnoro.App.Property.HeroInfo> GetFallbackHeroLsit()
        {
            return default;
        }

        public System.Collections.Generic.List<Dalnoro.App.Property.HeroInfo> GetRecyclingHeroList()
        {
            return default;
        }

        public System.Collections.Generic.List<Dalnoro.App.Property.HeroInfo> GetResetHeroLsit()
        {
            return default;
        }

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnBreakButtonClick(UnityEngine.GameObject go)
        {
        }

        public void OnDisable()
        {
        }

        public void OnEnable()
        {
        }

        public void OnHeroRebirthCallback(List<HeroInfo> obj)
        {
        }

        public void OnQuickButtonClick(UnityEngine.GameObject go)
        {
        }
    }
}

// Stand-in for the client's RecyclingCenterPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// The break click sends the chosen heroes' uids ("hero.recycle" is the stand-in's own command: src names none); the
// quick click chooses every hero that can be recycled.
// Left empty: GetFallbackHeroLsit, GetRecyclingHeroList, GetResetHeroLsit (src's patches replace them whole); OnEnable,
// OnDisable, OnHeroRebirthCallback (the client's own listeners and redrawing the lists; src reads nothing they set).
using System.Collections.Generic;
using System;
using Dalnoro.App.Property;
using Dalnoro.App.Net;
using Dalnoro.App.UI;
using Qingame.Sproto;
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

        public const string RecycleCommand = "hero.recycle";

        public void OnBreakButtonClick(UnityEngine.GameObject go)
        {
            if (_leftHeroList.Count == 0)
            {
                return;
            }
            SpObject uids = new SpObject();
            foreach (HeroInfo hero in _leftHeroList)
            {
                uids.Append(hero.uid);
            }
            SocketConnection.SendAsync(RecycleCommand, new SpTable("Uids", uids));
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
            _leftHeroList.Clear();
            _leftHeroList.AddRange(GetRecyclingHeroList());
        }
    }
}

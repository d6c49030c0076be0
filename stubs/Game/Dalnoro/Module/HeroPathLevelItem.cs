// Stand-in for the client's UI component HeroPathLevelItem: kept to what the hot-fix uses.
// Left empty: RefreshUI (src's patch replaces it whole); ChangeStatus (drawing: the level's sprites of its status).
using System;
using System.Collections.Generic;
using Dalnoro.App;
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

        // On a level being played (status 1 or 3) or passed (0), the player's first hero still standing on the path.
        private HeroPathHeroInfo GetShowHero()
        {
            int status = HeroPathManager.GetPathStatus(_def.id);
            if (status != 0 && status != 1 && status != 3)
            {
                return null;
            }
            return HeroPathManager.GetMyHeroList().Find(p => !p.isDie);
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

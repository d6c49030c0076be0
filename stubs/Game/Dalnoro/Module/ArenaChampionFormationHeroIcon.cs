// Stand-in for the client's ArenaChampionFormationHeroIcon: a hero slot of an arena formation, holding its hero.
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ArenaChampionFormationHeroIcon : MonoBehaviour
    {
        private CommonIcon _icon;
        private HeroInfo _heroInfo;

        public HeroInfo heroInfo;
        public bool IsSelect;
        private GameObject _model;

        public void Init(HeroInfo info)
        {
            heroInfo = info;
        }

        // The model holder: the child "Model", made when the icon has none.
        public GameObject GetModel()
        {
            if (_model == null)
            {
                Transform holder = transform.Find("Model");
                if (holder == null)
                {
                    holder = new GameObject("Model").transform;
                    holder.SetParent(transform, false);
                }
                _model = holder.gameObject;
            }
            return _model;
        }

        public bool HasUnit()
        {
            return heroInfo != null;
        }

        public void Clear()
        {
            heroInfo = null;
            IsSelect = false;
        }
    }
}

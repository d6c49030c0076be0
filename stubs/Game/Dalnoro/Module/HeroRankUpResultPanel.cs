// Stand-in for the client's HeroRankUpResultPanel: a UI panel; its parts are filled on Awake and its patched methods have plain bodies.
// Left empty: ShowInfo (src's patch replaces it whole); OnDisable (effects: the result's effect and tweens).
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using UnityEngine;

namespace Dalnoro.Module
{
    public class HeroRankUpResultPanel : BaseAdaptiveMaskPanel
    {
        private List<UILabel> _nameLabelList;
        private HeroInfo _heroInfo;
        private CommonIconHeroStar _starOriginal;
        private CommonIconHeroStar _starLater;
        private List<GameObject> _proGroupList;
        private List<GameObject> _skillItems;
        private List<UILabel> _growPreLabelList;
        private List<UILabel> _growNextLabelList;
        private bool _isOpenTweenScale;
        private GameObject _info;
        private GameObject _proGroup;
        private GameObject _effect;
        private UIDynamicLoader _loader;
        private UITweener[] _tweens;

        public void Awake()
        {
            ViewParts.Fill(this);
        }

        public void OnDisable()
        {
        }

        public void ShowInfo()
        {
        }
    }
}

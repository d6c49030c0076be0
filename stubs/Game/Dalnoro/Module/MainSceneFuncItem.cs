// Stand-in for the client's UI component MainSceneFuncItem: kept to what the hot-fix uses; Init keeps the function it shows.
// Left empty: SetTime (src's patch replaces it whole); AddRedPoint (drawing: the red dot of the tiles src leaves to it);
// OnLevelUpgrade (drawing: the tile's name greyed while closed).
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class MainSceneFuncItem : MonoBehaviour
    {
        public virtual void SetTime(Dalnoro.Enums.TrialPanelEnum id)
        {
        }

        public virtual void AddRedPoint(UnityEngine.GameObject obj)
        {
        }

        // A tap on an open function jumps to its screen.
        public virtual void OnItemClick(GameObject go)
        {
            if (LevelOpenVerify.IsOpen(_def.funcId, true))
            {
                PanelGoToUtil.GoTo(_def.jumpId);
            }
        }

        public virtual void Init(TrialPanelDefinition def)
        {
            _def = def;
        }

        public virtual void OnLevelUpgrade(uint oldLevel, uint newLevel)
        {
        }

        // Taps on the tile, and the player's level-ups, reach it while shown.
        public virtual void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
            UserManager.OnLevelUpgrade += OnLevelUpgrade;
        }

        public virtual void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
        }

        public uint id;

        private UIWidget _bgSprite;

        private Dalnoro.Defined.TrialPanelDefinition _def;

        private UILabel _nameLabel;

        private UILabel _stateLabel;

        private UILabel _timeLabel;

        public virtual void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _bgSprite = transform.Find("bgSprite").GetComponent<UIWidget>();
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
            _stateLabel = transform.Find("stateLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("timeLabel").GetComponent<UILabel>();
        }
    }
}

// Stand-in for the client's UI component MainSceneFuncItem: kept to what the hot-fix uses; Init keeps the function it shows.
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Property;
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

        public virtual void OnItemClick(GameObject go)
        {
        }

        public virtual void Init(TrialPanelDefinition def)
        {
            _def = def;
        }

        public virtual void OnLevelUpgrade(uint oldLevel, uint newLevel)
        {
        }

        public virtual void OnEnable()
        {
        }

        public virtual void OnDisable()
        {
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

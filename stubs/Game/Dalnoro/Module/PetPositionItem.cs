// Stand-in for the client's PetPositionItem: a hot-fix style item (the hot-fix reaches its gameObject/transform through IGameHotFixItemInterface); kept to what the hot-fix uses.
// Left empty: RefreshUIWithPetInfo, InitWithParams (src's patches replace them whole).
using System;
using System.Collections.Generic;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class PetPositionItem : IGameHotFixItemInterface
    {
        public virtual void RefreshUIWithPetInfo()
        {
        }

        public virtual void InitWithParams(uint unitId, float scale = 100f, uint suitModelId = 0, uint level = 0)
        {
        }

        public Dalnoro.App.Pet.PetInfo petInfo;

        private bool _hasUnit;

        private UILabel _levelLabel;

        private UIPetModelView _model;

        private UILabel _nameLabel;

        public override void Awake()
        {
            InitFields();
        }

        // The prefab's parts, found by the fields' names.
        private void InitFields()
        {
            _levelLabel = transform.Find("levelLabel").GetComponent<UILabel>();
            _model = transform.Find("model").GetComponent<UIPetModelView>();
            _nameLabel = transform.Find("nameLabel").GetComponent<UILabel>();
        }
    }
}

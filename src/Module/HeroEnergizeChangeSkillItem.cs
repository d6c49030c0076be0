/*
 * One clickable skill slot inside an energize row. Init shows the skill's icon, a lock when the
 * hero's rank is below the row's rank, and an active effect when this skill is the one equipped
 * for that rank. The icon is grayed unless the slot is both unlocked and equipped. Clicks are
 * broadcast through a static callback with the row's rank and the slot index.
 */
using System;
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;

namespace Dalnoro.Module
{
    public class HeroEnergizeChangeSkillItem : IGameHotFixItemInterface
    {
        /// <summary>
        /// Static, so every subscriber receives clicks from every slot; the panel subscribes while
        /// it is enabled.
        /// </summary>
        public static Action<byte, int> OnHeroEnergizeChangeSkillItemClick;
        private UITexture _skillIcon;
        private GameObject _lock;
        private GameObject _activeEffect;
        private GameObject _selectEffect;
        private int _index;

        private HeroInfo _heroInfo;
        private HeroRankUpDefinition _rankDef;
        private SkillDefinition _skillDef;

        public override void Awake()
        {
            _skillIcon = transform.Find("Icon").GetComponent<UITexture>();
            _lock = transform.Find("Lock").gameObject;
            _activeEffect = transform.Find("ActiveEffect").gameObject;
            _activeEffect.SetActive(false);
            _selectEffect = transform.Find("SelectEffect").gameObject;
            _selectEffect.SetActive(false);
        }

        public void SetIndex(int index)
        {
            _index = index;
        }

        public void SetSelected(bool isSelected)
        {
            _selectEffect.SetActive(isSelected);
        }

        public void Init(HeroInfo heroInfo, HeroRankUpDefinition rankDef, uint skillId)
        {
            _heroInfo = heroInfo;
            _rankDef = rankDef;
            _lock.SetActive(_heroInfo.rank < _rankDef.rank);
            _skillDef = SkillDefined.GetInstance().GetSkillDefinition(skillId);
            if (_skillDef != null)
            {
                // Cancels any pending icon load for this slot first, so an earlier request cannot
                // overwrite the icon after the slot is reused for another skill.
                AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
                AssetManager.iconLoader.Load("Icon/Skill", _skillDef.iconId, OnLoadIconComplete);
                // Lit only when the skill the hero has equipped for this rank matches this slot's
                // skill id.
                _activeEffect.SetActive(_heroInfo.GetEnergizeSkill(_rankDef.rank) == _skillDef.id);
            }
            else
            {
                _skillIcon.mainTexture = null;
                _activeEffect.SetActive(false);
            }
            // Example: a hero at rank 6 on a rank-7 row is locked and gray; at rank 7 the icon is
            // in color only if this skill is the equipped one.
            if (_heroInfo.rank < _rankDef.rank)
            {
                _skillIcon.SetGray(true);
            }
            else
            {
                _skillIcon.SetGray(_skillDef == null || !(_heroInfo.GetEnergizeSkill(_rankDef.rank) == _skillDef.id));
            }
        }

        private void OnLoadIconComplete(Texture2D obj)
        {
            _skillIcon.mainTexture = obj;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= OnClickSkill;
            // A load still in flight is dropped when the slot is disabled.
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnClickSkill;
        }

        private void OnClickSkill(GameObject go)
        {
            DispatchClickEvent();
        }

        private void DispatchClickEvent()
        {
            if (OnHeroEnergizeChangeSkillItemClick != null)
            {
                OnHeroEnergizeChangeSkillItemClick(_rankDef.rank, _index);
            }
        }

        public override void Start()
        {
        }
    }
}

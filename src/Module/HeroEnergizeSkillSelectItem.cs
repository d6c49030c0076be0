/*
 * One slot in the energize skill picker. Init stores the skill definition, cancels any icon
 * request still pending for this item and loads the new skill icon, and Select toggles the
 * highlight object. The owning panel sets index and reads skillDef after initialization.
 */
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.UI;
using Dalnoro.Enums;
using Dalnoro.Mount;
using Dalnoro.App;
using Dalnoro.App.Loader;

namespace Dalnoro.Module
{
    public class HeroEnergizeSkillSelectItem : IGameHotFixItemInterface
    {
        private UITexture _skillIcon;
        private GameObject _select;

        public SkillDefinition skillDef;

        public int index;

        public override void Awake()
        {
            _skillIcon = transform.Find("Icon").GetComponent<UITexture>();
            _select = transform.Find("Select").gameObject;
        }

        public void Init(SkillDefinition def)
        {
            skillDef = def;
            // Cancelling first keeps a late callback for an earlier skill from overwriting the new
            // icon; OnDisable cancels for the same reason.
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
            if(skillDef != null)
            {
                AssetManager.iconLoader.Load("Icon/Skill", skillDef.iconId, OnLoadIconComplete);
            }
            this.Select(false);
        }

        private void OnLoadIconComplete(Texture2D obj)
        {
            _skillIcon.mainTexture = obj;
        }

        public void Select(bool flag)
        {
            _select.SetActive(flag);
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
        }

        public override void OnEnable()
        {
        }

        public override void Start()
        {
        }
    }
}

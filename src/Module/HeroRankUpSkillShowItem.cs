/*
 * Shows one skill's icon with a click tip. The level label appears only while _isOpen is true, and
 * HideLevel can hide it on demand.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class HeroRankUpSkillShowItem : IGameHotFixItemInterface
    {
        private SkillDefinition _skillDef;
        private UILabel _levelLabel;
        private UITexture _icon;
        private bool _isOpen;
        private int _skillIndex;


        public override void Awake()
        {
            _icon = transform.Find("Icon").GetComponent<UITexture>();
            _levelLabel = transform.Find("LevelLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// A null definition leaves the previous display untouched.
        /// </summary>
        public void Init( SkillDefinition skillDef)
        {
            _skillDef = skillDef;
            if (_skillDef != null)
            {
                RefreshUI();
            }
        }

        void RefreshUI()
        {
            _levelLabel.gameObject.SetActive(false);
            if (_isOpen)
            {
                _levelLabel.gameObject.SetActive(true);
                _levelLabel.text = _skillDef.level.ToString();
            }
           
            // Cancels any pending load first, so a late callback from an earlier skill cannot
            // overwrite the new icon.
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
            AssetManager.iconLoader.Load("Icon/Skill", _skillDef.iconId, OnLoadIconComplete);
            // Unregisters before registering, so repeated Init calls do not stack tip
            // registrations.
            TipsManager.UnRegister(_icon.gameObject);
            TipsManager.RegisterClick("SkillTipsSkin", _icon.gameObject, (byte)TipsTriggerType.SHOW_SKILL_TIPS, _skillDef);
        }

        void OnLoadIconComplete(Texture2D obj)
        {
            _icon.mainTexture = obj;
        }

        public override void OnEnable()
        {

        }

        /// <summary>
        /// Drops the tip and any pending icon load when hidden.
        /// </summary>
        public override void OnDisable()
        {
            TipsManager.UnRegister(_icon.gameObject);
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }


        public void HideLevel()
        {
            _levelLabel.gameObject.SetActive(false);
        }

    }
}

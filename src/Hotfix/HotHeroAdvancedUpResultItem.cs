/*
 * Replaces the lifecycle and display methods of a hero advancement result item that shows one
 * skill's icon, level and click tips. Awake caches the LevelLabel child in the private _levelLabel
 * field. Init records the item in the static item field before running the delegated initialiser.
 * RefreshUI reads the private _skillDef, sets the level label, loads the icon and re-registers
 * tips. OnDisable unregisters the tips, cancels loads through OnLoadIconComplete and clears item.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(HeroAdvancedUpResultItem))]
    class HotHeroAdvancedUpResultItem
    {
        static wxb.Hotfix __Hotfix_Init = null;
        static wxb.Hotfix __Hotfix_Awake = null;

        [ReplaceFunction]
        public static void Awake(HeroAdvancedUpResultItem source)
        {
            UILabel levelLabel = source.transform.Find("LevelLabel").GetComponent<UILabel>();

            ClassPrivateTool.SetPrivateField(source, "_levelLabel", levelLabel);
        }

        [ReplaceFunction]
        public static void Init(HeroAdvancedUpResultItem source, SkillDefinition skillDef, int size)
        {
            // The last initialised item is remembered for the shared static icon callback;
            // icons loaded in RefreshUI are written through a per-item callback instead.
            item = source;

            __Hotfix_Init.Invoke(source, skillDef, size);
        }

        [ReplaceFunction]
        public static void RefreshUI(HeroAdvancedUpResultItem source, int size)
        {
            UITexture icon = source.transform.Find("Icon").GetComponent<UITexture>();
            UILabel levelLabel = source.transform.Find("LevelLabel").GetComponent<UILabel>();

            SkillDefinition _skillDef = ClassPrivateTool.GetPrivateField(source, "_skillDef") as SkillDefinition;

            levelLabel.gameObject.SetActive(false);

            // The label is shown only above level 1; level 1 leaves it hidden, and level 3 shows
            // "3".
            if (_skillDef.level > 1)
            {
                levelLabel.gameObject.SetActive(true);
                levelLabel.text = _skillDef.level.ToString();
            }

            // Each item loads through its own callback, which writes only while the item is still
            // enabled and still shows this skill, so a slower, older load cannot overwrite the new icon.
            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
            AssetManager.iconLoader.Load("Icon/Skill", _skillDef.iconId, (Texture2D texture) =>
            {
                // The (object) cast makes this a reference comparison, so a different
                // SkillDefinition instance with equal data also skips the write.
                if (source != null && source.isActiveAndEnabled && ClassPrivateTool.GetPrivateField(source, "_skillDef") == (object)_skillDef)
                {
                    icon.mainTexture = texture;
                }
            });

            // Removes any earlier tips registration on the icon before registering the current
            // skill with it.
            TipsManager.UnRegister(icon.gameObject);
            TipsManager.RegisterClick("SkillTipsSkin", icon.gameObject, 2, _skillDef);
        }

        [ReplaceFunction]
        static void OnDisable(HeroAdvancedUpResultItem source)
        {
            TipsManager.UnRegister(source.transform.Find("Icon").GetComponent<UITexture>().gameObject);

            AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);

            // Clearing item stops OnLoadIconComplete from writing into this disabled item.
            item = null;
        }

        static HeroAdvancedUpResultItem item = null;

        /// <summary>
        /// Writes to whichever item was initialised last, which may not be the item that asked for
        /// the load.
        /// </summary>
        static void OnLoadIconComplete(Texture2D obj)
        {
            if (item != null)
            {
                item.transform.Find("Icon").GetComponent<UITexture>().mainTexture = obj;
            }
        }
    }
}

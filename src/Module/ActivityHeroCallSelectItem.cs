/*
 * Loop-scroll item that shows one ActivityGhostGachaGroupDefintion as a pooled icon. Init only
 * stores the definition found under the "def" key of the info's extended dictionary. RefreshUI
 * takes an icon from the icon cache onto the "Icon" child and fills it from the definition's
 * award. OnItemSelected toggles the icon's selection flag, and OnDisable gives the icon back to
 * the pool.
 */
using System;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityHeroCallSelectItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Keeps its earlier value when a later Init passes an info without a matching "def" entry.
        /// </summary>
        private ActivityGhostGachaGroupDefintion _def;
        /// <summary>
        /// Null until RefreshUI runs with a definition, and null again after OnDisable returns it
        /// to the cache.
        /// </summary>
        private CommonIcon _icon;
        public override void Awake()
        {
         
        }

        public override void Init(object obj)
        {
            if (obj != null)
            {
                HotfixCurrencyLoopBaseInfo info = obj as HotfixCurrencyLoopBaseInfo;
                if (info != null)
                {
                    if (info.hotfixExtendedDict.TryGetValue("def",out object value))
                    {
                        if (value is ActivityGhostGachaGroupDefintion)
                        {
                            _def = value as ActivityGhostGachaGroupDefintion;

                        }
                    }
                }
            }
        }
                  
        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            if (_icon != null)
            {
                // The reference is cleared after the drop, so the next RefreshUI fetches an icon
                // again rather than reusing the returned one.
                GameObjectPoolManager.ManualDropToCache(_icon);
                _icon = null;
            }
        }

        public override void OnEnable()
        {
        }

        public override void OnItemSelected(bool flag)
        {
            // Selection changes made before RefreshUI or after a disable are ignored, because no
            // icon is held.
            if (_icon != null)
            {
                _icon.isSelect = flag;
            }
        }

        public override void PlayStartTween(float delay, float time)
        {
           
        }

        public override void RefreshUI()
        {
            if (_def != null)
            {
                // The current _icon is passed along together with the "Icon" child object.
                _icon = GameObjectPoolManager.iconCache.AddOrGetComponent(gameObject.transform.Find("Icon").gameObject,_icon);
                // The award count is widened to long. The tip opens on a long press.
                BasePropertyDefinition aDef = UIUtil.UpdateIcon(_icon, _def.awardDef.id, _def.awardDef.type, (long)_def.awardDef.count, true, true, tipsType: TipsTriggerType.LongPress);
                // When no property definition is returned, the name label is cleared so no name is
                // left over from a previous award.
                if (aDef != null)
                {
                    _icon.nameLabel = aDef.name;
                }
                else
                {
                    _icon.nameLabel = string.Empty;
                }
            }
        }

        public override void Start()
        {
           
        }
    }
}

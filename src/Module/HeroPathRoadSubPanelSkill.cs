/*
 * Shows the icons of the active hero-path skills, except skill id 1, in the UITexture slots under
 * this object. Awake attaches an IconLoad to each child UITexture in hierarchy order. Init fills
 * the first min(slots, skills) slots, registers a skill tip on each, and hides the rest.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.UI;
using Dalnoro.Util;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    internal class HeroPathRoadSubPanelSkill:IGameHotFixItemInterface
    {
        private List<IconLoad> iconList = new List<IconLoad>();

        public override void Awake()
        {
            List<UITexture> _iconUitexture = new List<UITexture>(transform.GetComponentsInChildren<UITexture>());
            for (int i = 0; i < _iconUitexture.Count; i++)
            {
                iconList.Add(_iconUitexture[i].gameObject.AddComponent<IconLoad>());
            }
        }

        public void Init()
        {
            var skillTimesList = HeroPathManager.GetSkillTimesList();
            // Example: 5 slots and 3 active skills other than id 1 give a count of 3, so slots 3
            // and 4 are hidden.
            skillTimesList = skillTimesList.FindAll((info) => { return info.skillId != 1 && info.active; });
            int count = Math.Min(iconList.Count, skillTimesList.Count);
            for (int i = 0; i < iconList.Count; i++)
            {
                if (i < count)
                {
                    string id;
                    // The icon id comes from passHotData["icon"]. When the key is missing or
                    // parses to 0, the slot is neither shown nor hidden and keeps its previous
                    // state.
                    if(skillTimesList[i].def.passHotData.TryGetValue("icon", out id))
                    {
                        var iId = id.ToUInt32();
                        if(iId!=0)
                        {
                            iconList[i].gameObject.SetActive(true);
                            iconList[i].Init(HotfixAssetChildPath.IconPathSkill, iId);
                            TipsManager.RegisterClick(HotfixUITipsSkinType.HeroPathSkillTipsSkin, iconList[i].gameObject,
                                (byte)HeroPathSkillTipsSkin.TipsTriggerType.TYPE_HERO_SKILL, skillTimesList[i].def);
                        }

                    }
     
                }
                else
                {
                    iconList[i].gameObject.SetActive(false);
                }
                
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        /// <summary>
        /// Unregisters the tip on every slot when enabled. Init registers them again, so Init has
        /// to follow OnEnable for tips to work.
        /// </summary>
        public override void OnEnable()
        {
            for (int i = 0; i < iconList.Count; i++)
            {
                TipsManager.UnRegister(iconList[i].gameObject);
            }
        }

        public override void Start()
        {
        }

    }
}

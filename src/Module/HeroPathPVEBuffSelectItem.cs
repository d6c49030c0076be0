/*
 * One selectable buff card. Init looks up the buff definition by id and shows its skill icon,
 * name, limit text, description and a rarity texture, tinting the name for rarities 3 to 5. A
 * click asks HeroPathPVEManager to choose the buff. If an owned buff in buffList has the same
 * type, a confirmation alert naming both buffs appears first, and the request is sent only from
 * the alert's callback. The click handler is attached in OnEnable and detached in OnDisable, which
 * also unregisters tips on the icon.
 */
using System;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.HeroPathPVE;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEBuffSelectItem : IGameHotFixItemInterface
    {
        IconLoad _icon;
        UILabel _nameLabel;
        UILabel _desLabel;
        UILabel _levelLabel;
        UISprite _camp;
        public SkillDefinition skillDef;
        public uint _skillId;
        public Action<uint> OnBuffMaxCallback;
        UITexture _rarityTexture;
        private TextureMount textures;
        public override void Awake()
        {
            _icon = transform.Find("Icon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _camp = transform.Find("Camp").GetComponent<UISprite>();
            _levelLabel = transform.Find("levelLabel").GetComponent<UILabel>();
            _rarityTexture = transform.Find("IconTexture").GetComponent<UITexture>();
            // The TextureMount sits on the rarity texture object and holds its textures keyed by
            // the rarity number written as text.
            textures = _rarityTexture.GetComponent<TextureMount>();
        }
        public void Init(uint skillId)
        {
            _skillId = skillId;
            // The id is stored even when no definition is found, and in that case the labels keep
            // their previous text.
            HeroPathPVEBuffDefiniton def = HeroPathPVEDefined.GetInstance().GetBuffDef(skillId);
            if (def != null)
            {
                // The icon comes from the skill named by def.parm, not from the buff id itself.
                SkillDefinition tempSkillDef = SkillDefined.GetInstance().GetSkillDefinition(def.parm);
                if (tempSkillDef != null)
                {
                    _icon.Init("Icon/Skill", tempSkillDef.iconId);
                }
                _nameLabel.text = def.name;
                byte effectLimit = def.effectLimit;
                _levelLabel.text = HeroPathPVEDefined.GetInstance().GetBuffLimitDes(effectLimit);
                _desLabel.text = def.des;

                // The rarity picks the texture by key, so rarity 4 loads the texture named "4".
                _rarityTexture.mainTexture = textures.GetTexture(def.rarity.ToString());
                // Rarities 3, 4 and 5 wrap the name in an NGUI color tag. Any other rarity keeps
                // the plain name set above.
                switch (def.rarity)
                {
                    case 3:
                        _nameLabel.text = string.Format("[2adefe]{0}[-]", def.name);
                        break;
                    case 4:
                        _nameLabel.text = string.Format("[f443ff]{0}[-]", def.name);
                        break;
                    case 5:
                        _nameLabel.text = string.Format("[ffe539]{0}[-]", def.name);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Uses the same rarity colors as Init, but also wraps the name in [c]...[/c] for use
        /// inside the alert text.
        /// </summary>
        public string GetBuffName(HeroPathPVEBuffDefiniton def)
        {
            switch (def.rarity)
            {
                case 3:
                    return string.Format("[c][2adefe]{0}[-][/c]", def.name);
                case 4:
                    return string.Format("[c][f443ff]{0}[-][/c]", def.name);
                case 5:
                    return string.Format("[c][ffe539]{0}[-][/c]", def.name);
                default:
                    return def.name;
            }
        }

        private void OnSelectClick(GameObject go)
        {
            HeroPathPVEBuffDefiniton def = HeroPathPVEDefined.GetInstance().GetBuffDef(_skillId);
            // Only the first owned buff of the same type raises the alert. The return ends the
            // method, so the plain request further down is not also sent.
            for (int i = 0; i < HeroPathPVEManager.buffList.Count; i++)
            {
                uint skillId = HeroPathPVEManager.buffList[i];
                HeroPathPVEBuffDefiniton nowDef = HeroPathPVEDefined.GetInstance().GetBuffDef(skillId);
                if (def.type == nowDef.type)
                {
                    string newBuffName = GetBuffName(def);
                    string ownedBuffName = GetBuffName(nowDef);
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", string.Format(LangDefined.GetText("当前选择的技能{0}会替换已拥有的技能{1}，是否确认？"), newBuffName, ownedBuffName), (q) =>
                    {
                        HeroPathPVEManager.ReqChooseBuff(_skillId);
                    });
                    return;
                }
            }
            // No owned buff shares this type, so the choice is sent without asking.
            HeroPathPVEManager.ReqChooseBuff(_skillId);
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= new UIEventListener.VoidDelegate(OnSelectClick);
            TipsManager.UnRegister(_icon.gameObject);
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += new UIEventListener.VoidDelegate(OnSelectClick);
        }

        public override void Start()
        {

        }
    }
}

/*
 * Shows one buff entry. Awake caches the icon loader, three labels, the rarity texture and that
 * texture's TextureMount from named children. Init then fills them from a buff definition: the
 * icon comes from the skill definition found through the buff's parm, the limit text comes from
 * HeroPathPVEDefined, and the frame texture is chosen by rarity. Init depends on Awake having run
 * first.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroPathPVEBuffItem : IGameHotFixItemInterface
    {
        private IconLoad _buffIcon;
        private UILabel _nameLabel;
        private UILabel _desLabel;



        private UILabel _limitLabel;
        UITexture _rarityTexture;
        TextureMount textures;
        public override void Awake()
        {
            // The IconLoad is attached to the "_Icon" child at runtime with AddComponent, not
            // looked up.
            _buffIcon = transform.Find("_Icon").AddComponent<IconLoad>();
            _nameLabel = transform.Find("_nameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("_desLabel").GetComponent<UILabel>();
            _limitLabel = transform.Find("_limitLabel").GetComponent<UILabel>();
            _rarityTexture = transform.Find("IconTexture").GetComponent<UITexture>();
            textures = _rarityTexture.GetComponent<TextureMount>();
        }

        public void Init(HeroPathPVEBuffDefiniton def)
        {
            // A null definition leaves whatever this item displayed before.
            if (def == null) return;

            SkillDefinition skillDef = SkillDefined.GetInstance().GetSkillDefinition(def.parm, 0);
            // If no skill definition is found, the icon keeps its previous image.
            if (skillDef != null)
            {
                _buffIcon.Init("Icon/Skill", skillDef.iconId);
            }
            _nameLabel.text = def.name;
            _desLabel.text = def.des;
            _limitLabel.text = HeroPathPVEDefined.GetInstance().GetBuffLimitDes(def.effectLimit);
            // The texture key is the rarity number as text, so rarity 4 looks up "4".
            _rarityTexture.mainTexture = textures.GetTexture(def.rarity.ToString());

            // This replaces the plain name set above with NGUI "[rrggbb]text[-]" color markup for
            // rarities 3 to 5. Any other rarity keeps the uncolored name.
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

        public override void OnDestory()
        {
        }
        public override void Start()
        {
        }
        public override void OnEnable()
        {
        }
        public override void OnDisable()
        {
        }
    }
}

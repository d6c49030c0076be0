/*
 * Shows one required-hero slot with the hero's icon, name and star count, grayed with an add
 * marker until a hero of the matching unit id fills it. Awake is guarded so its child lookups run
 * once even if it is called again.
 */
using hot;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    class HeroNexusSelectHeroNeedItem : IGameHotFixItemInterface
    {
        bool hasAwake;
        UILabel _nameLabel;
        IconLoad icon;
        GameObject AddSprite;
        CommonIconHeroStar heroStar;
        

        public override void Awake()
        {
            if (hasAwake)
			{
                return;
			}
            hasAwake = true;
            _nameLabel = transform.Find("_herolabel").GetComponent<UILabel>();
			icon = transform.Find("icon").GetOrAddHComponent<IconLoad>();
            AddSprite = transform.Find("AddSprite").gameObject;
            heroStar = transform.Find("Star").GetOrAddHComponent<CommonIconHeroStar>();
        }
        
        /// <summary>
        /// Stars are set on every call, but the name and icon change only when the unit definition
        /// exists. A uid of 0 leaves the slot grayed; a non-zero uid ungrays it only if that hero's
        /// unitId equals heroid.
        /// </summary>
        public void Init(uint heroid, uint star, uint uid)
        {
            var def = UnitDefined.GetInstance().GetUnitDefinition(heroid);
            heroStar.Init((byte)star);
            heroStar.SetAnchor(UIWidget.Pivot.Center);
            if (def != null)
            {
                icon.Init("Icon/Unit", heroid);
                _nameLabel.text = def.name;
                icon.SetGray(true);
                AddSprite.gameObject.SetActive(true);
                if (uid > 0)
                {
                    var heroinfo = HeroManager.GetInfoByUid(uid);
                    if (heroinfo.unitId == heroid)
                    {
                        icon.SetGray(false);
                        AddSprite.gameObject.SetActive(false);
                    }
                }
            }
        }

        public override void Start()
        {
        }
        public override void OnDestory()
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

/*
 * Two sub-groups of the hero strategy guide. The equipment group fills the recommended artifact
 * and magic equipment icons with long-press tips and descriptions, and passes the two recommended
 * gemstone lists to its two stone groups; the stone group shows up to three gemstone icons with
 * their names. Both classes borrow their CommonIcon components from the pooled icon cache in
 * OnEnable and return them in OnDisable, so Init relies on them being enabled. The equipment
 * group's Init does nothing when the hero has no strategy definition.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Cache;
using Dalnoro.App.Comment;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class HeroIntroductionEquipGroup : IGameHotFixItemInterface
    {
        private Transform _artifaction;
        private Transform _MagicIcon;
        /// <summary>
        /// Pooled icons; these fields are null while the group is disabled.
        /// </summary>
        private CommonIcon _iconArtifact;
        private CommonIcon _iconMagic;
        private UILabel _stoneDesLabel;
        private HeroIntroductionStoneGroup _stoneGroup1;
        private HeroIntroductionStoneGroup _stoneGroup2;
        private UILabel _nameLabel;
        private UILabel _desLabel;
        private UILabel _nameLabel2;
        private UILabel _desLabel2;
        

        void GenAwake()
        {
            _nameLabel = transform.Find("_ArtifactIcon/_nameLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("_ArtifactIcon/_desLabel").GetComponent<UILabel>();
            _nameLabel2 = transform.Find("_MagicIcon/_nameLabel").GetComponent<UILabel>();
            _desLabel2 = transform.Find("_MagicIcon/_desLabel").GetComponent<UILabel>();
            
        }
        
        public override void Awake()
        {
            GenAwake();
            _artifaction = transform.Find("_ArtifactIcon");
            _MagicIcon = transform.Find("_MagicIcon");
            _stoneDesLabel = transform.Find("_stoneDesLabel").GetComponent<UILabel>();
            _stoneGroup1 = HotfixUIUtil.AddHotfixItemComponent<HeroIntroductionStoneGroup>(transform.Find("stoneGroup1"));
            _stoneGroup2 = HotfixUIUtil.AddHotfixItemComponent<HeroIntroductionStoneGroup>(transform.Find("stoneGroup2"));
        }

        public void Init(uint unitId)
        {
            var defintion = HeroStrategyDefined.GetInstance().GetDefintion(unitId);
            if (defintion != null)
            {
                // The artifact icon gets its long-press tip through UpdateIconShow, with its own
                // object passed as the trigger.
                UIUtil.UpdateIconShow(_iconArtifact, defintion.recommendArtifact, 6, 0, false, _iconArtifact.gameObject, TipsTriggerType.LongPress, 2);
                _iconArtifact.nameLabel = EquipDefined.GetInstance().GetEquipName(defintion.recommendArtifact);
                _desLabel.text = defintion.artifactDes;
                // The magic icon passes no trigger object to UpdateIconShow. Its tip is registered
                // below instead, with a MagicInfo that carries both the equipment id and the magic
                // attribute id.
                UIUtil.UpdateIconShow(_iconMagic, defintion.recommendMagic, 6, 0, false, null, TipsTriggerType.LongPress, 2);
                _iconMagic.isTrigger = true;
                // Any earlier tip on this reused icon is removed before the new one is registered,
                // so repeated Init calls do not stack tips.
                TipsManager.UnRegister(_iconMagic.gameObject);
                MagicInfo info = new MagicInfo();
                info.equipId = defintion.recommendMagic;
                info.magicAttrId = defintion.magicId;
                TipsManager.Register(TipsTriggerType.LongPress, "EquipTipsSkin", _iconMagic.gameObject, 2, info);
               
                _iconMagic.nameLabel = EquipDefined.GetInstance().GetEquipName(defintion.recommendMagic);
                _desLabel2.text = defintion.magicDes;
                // Each stone group receives its own gemstone list from the definition and fills
                // its icons from it.
                _stoneGroup1.Init(unitId, defintion.recommendGemstone1);
                _stoneGroup2.Init(unitId, defintion.recommendGemstone2);
                _stoneDesLabel.text = defintion.gemstoneDes;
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
            // An icon is fetched from the pool only when its field is empty; AddOrGetComponent
            // also receives the current field value.
            if (_iconArtifact == null)
            {
                _iconArtifact = GameObjectPoolManager.iconCache.AddOrGetComponent(_artifaction.gameObject,_iconArtifact);
            }
            if (_iconMagic == null)
            {
                _iconMagic = GameObjectPoolManager.iconCache.AddOrGetComponent(_MagicIcon.gameObject,_iconMagic);
            }
        }

        public override void OnDisable()
        {
            // Both icons go back to the pool and their fields are set to null, so the next
            // OnEnable fetches them again.
            if (_iconMagic != null)
            {
                GameObjectPoolManager.ManualDropToCache(_iconMagic);
                _iconMagic = null;
            }

            if (_iconArtifact != null)
            {
                GameObjectPoolManager.ManualDropToCache(_iconArtifact);
                _iconArtifact = null;
            }
        }
    }

    public class HeroIntroductionStoneGroup : IGameHotFixItemInterface
    {
        private CommonIcon[] commonIcons;
        private UIGrid _iconGrid;

        public override void Awake()
        {
            // Three gemstone slots, filled from the first three children of _iconGrid in OnEnable.
            commonIcons = new CommonIcon[3];
            _iconGrid = transform.Find("_iconGrid").GetComponent<UIGrid>();
        }

        public void Init(uint unitId, uint[] stones)
        {
            var defintion = HeroStrategyDefined.GetInstance().GetDefintion(unitId);
            // Stones beyond the third are ignored, and each shown stone also gets its item name as
            // a label.
            for (var i = 0; i < stones.Length; i++)
            {
                if (commonIcons.Length > i)
                {
                    UIUtil.UpdateIconShow(commonIcons[i], stones[i], 5, 0, false, commonIcons[i].gameObject, TipsTriggerType.LongPress, 2);
                    commonIcons[i].nameLabel = ItemDefined.GetInstance().GetItemName(stones[i]);
                }
            }

            // Slots past the stone count are cleared; with one stone, for example, slots 1 and 2
            // are cleared, and nothing is cleared when there are three or more stones.
            for (var i = stones.Length; i < commonIcons.Length; i++)
            {
                commonIcons[i].Clear();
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
            // Requires the grid to have at least three children; the slots are filled only when
            // they are empty.
            if (commonIcons[0] == null)
            {
                for (var i = 0; i < commonIcons.Length; i++)
                {
                    var go = _iconGrid.transform.GetChild(i).gameObject;
                    commonIcons[i] = GameObjectPoolManager.iconCache.AddComponent(go);
                }
            }
        }

        public override void OnDisable()
        {
            // All three icons return to the pool and their slots are set to null, so the next
            // OnEnable fetches fresh ones.
            if (commonIcons[0] != null)
            {
                for (var i = 0; i < commonIcons.Length; i++)
                {
                    GameObjectPoolManager.ManualDropToCache(commonIcons[i]);
                    commonIcons[i] = null;
                }
            }
        }
    }
}

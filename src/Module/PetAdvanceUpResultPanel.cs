/*
 * Shows the result of a pet advance: current and new level, fight power and attribute values side
 * by side, and the skill unlocked by the advance, over a background and the pet model. Awake
 * caches the labels and sets the panel order offsets once. Init takes a PetNewInfo, loads the
 * model and runs Refresh, which fills the level row, then the attribute and power rows, then the
 * skill block. The "before" figures come from a temporary copy of the pet with its advance lowered
 * by one, and the "after" figures come from the same copy at the current advance. Clicking the
 * mask closes the panel only after a one-second delay that Init sets up.
 */
using Dalnoro.Defined;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using Dalnoro.Utils;
using Qingame.Collections;
using Qingame.Sproto;
using Qingame.Utils;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dalnoro.Module
{
    /// <summary>
    /// 宠物进阶结果界面
    /// </summary>
    public class PetAdvanceUpResultPanel : IGameHotFixPanelInterface
    {
        #region 组件
        private Transform _attrGroup;
        private UILabel _levelLabel;
        private UILabel _levelNextLabel;
        private UILabel _fightLabel;
        private UILabel _fightNextLabel;
        /// <summary>
        /// Parallel lists indexed by attribute slot: entry i of each list belongs to child
        /// AttributeLabel{i} of the Attr node.
        /// </summary>
        private List<UILabel> _attrNameList = new List<UILabel>();
        private List<UILabel> _attrList = new List<UILabel>();
        private List<UILabel> _nextAttrList = new List<UILabel>();
        private PetNewInfo _petInfo;

        private float _attrY;
        #endregion

        private UIDynamicLoader _loader;
        private UIPetModelView _heroLoader;

        private NewPetAdwanceDefintion _def;


        private UITexture _lockIcon;
        private UILabel _nameLabel;
        private Transform _skill;
        public override void Awake()
        {
            maskClickClose = true;
            maskAlpha = 0.6f;


            // Order offsets layer the pieces: background loader 1, animation panel 2, top panel 4,
            // skill panels and pet model 5.
            var topPanel = transform.Find("TopPanel").GetComponent<UIPanel>();
            topPanel.addOrder = 4;
            transform.Find("AnimationPanel").GetComponent<UIPanel>().addOrder = 2;

            _attrGroup = topPanel.transform.Find("AttrGroup");
            _attrY = _attrGroup.localPosition.y;
            _levelLabel = _attrGroup.Find("LevelLabel/Label").GetComponent<UILabel>();
            _levelNextLabel = _attrGroup.Find("LevelLabel/NextLabel").GetComponent<UILabel>();
            _fightLabel = _attrGroup.Find("FightLabel/Label").GetComponent<UILabel>();
            _fightNextLabel = _attrGroup.Find("FightLabel/NextLabel").GetComponent<UILabel>();

            var attr = _attrGroup.Find("Attr");
            // The loop expects the Attr node's children to be named AttributeLabel0 up to
            // AttributeLabel(childCount-1), each with Label and NextLabel children.
            for (int i = 0; i < attr.childCount; i++)
            {
                var labelPath = "AttributeLabel" + i;
                _attrNameList.Add(attr.Find(labelPath).GetComponent<UILabel>());
                _attrList.Add(attr.Find(labelPath + "/Label").GetComponent<UILabel>());
                _nextAttrList.Add(attr.Find(labelPath + "/NextLabel").GetComponent<UILabel>());
            }

            var skill = topPanel.transform.Find("Skill");
            _skill = skill;
            _nameLabel = skill.Find("SkillName").GetComponent<UILabel>();
            _lockIcon = skill.Find("Panel/Icon").GetComponent<UITexture>();
            UIPanel[] panelss = skill.GetComponentsInChildren<UIPanel>();
            if (panelss != null)
            {
                for (int i = 0; i < panelss.Length; i++)
                {
                    panelss[i].addOrder = 5;
                }
            }
            _loader = transform.AddComponent<UIDynamicLoader>();
            _loader.Init("Dynamic/Bg", DynamicBgFixedId.HeroAdvancedUp);
            _loader.offsetOrder = 1;
            _heroLoader = transform.Find("Hero").AddComponent<UIPetModelView>();
            _heroLoader.sortingOrderOffset = 5;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Earlier state is cleared first, so a reused panel does not keep the previous pet's
            // model or info when the new argument is not a PetNewInfo.
            _petInfo = null;
            _heroLoader.Clear();
            if (obj is PetNewInfo)
            {
                _petInfo = obj as PetNewInfo;
            }

            // Mask clicks are blocked here and turned back on by ShowClose one second later, so
            // the panel stays up for at least that second.
            maskClickClose = false;

            if (_petInfo != null)
            {
                Tick.StartCoroutineInvoke(ShowClose(1));
                _def = _petInfo.petAdvanceDef;
                // A model id of zero loads no model and leaves the view cleared.
                if (_petInfo.modelId != 0)
                {
                    _heroLoader.Clear();
                    _heroLoader.InitNew(_petInfo.modelId, 200);
                }

                Refresh();
            }
            else
            {
                OnClose(null);
            }

        }

        private IEnumerator ShowClose(float time)
        {
            yield return new WaitForSeconds(time);
            maskClickClose = true;
        }

        private void Refresh()
        {
            RefreshInfo();

            RefreshAttr();

            RefreshSkill();
        }

        private void RefreshInfo()
        {
            // In the level row, the left side is the pet's level and the right side is the level
            // value from the advance definition.
            if (_def != null)
            {
                _levelLabel.text = _petInfo.level.ToString();
                _levelNextLabel.text = _def.advanceLevel.ToString();
            }

        }

        private void RefreshSkill()
        {
            if (_def == null)
            {
                return;
            }
            // The skill block is hidden when the advance unlocks no skill.
            var info = _petInfo.currentUnLockSkillInfo;
            if (info != null)
            {
                if (_skill != null)
                {
                    _skill.gameObject.SetActive(true);
                }
                _nameLabel.text = info.def.name;
                // Cancelling first drops any pending icon callback from an earlier refresh, so it
                // cannot overwrite the icon being loaded now.
                AssetManager.iconLoader.CancelLoad(OnLoadIconComplete);
                AssetManager.iconLoader.Load("Icon/Skill", info.def.iconId, OnLoadIconComplete, null, null, true);
            }
            else
            {
                if (_skill != null)
                {
                    _skill.gameObject.SetActive(false);
                }
            }
        }

        private void OnLoadIconComplete(Texture2D obj)
        {
            _lockIcon.mainTexture = obj;
        }

        public override void OnClose(GameObject button = null)
        {

        }

        private void RefreshAttr()
        {
            /** 进阶前属性*/
            var petInfo = new PetNewInfo();
            // This copy has the same id and level but one advance lower, to model the pet before
            // advancing; for a pet now at advance 3, this pass uses advance 2.
            petInfo.petId = _petInfo.petId;
            petInfo.advance = _petInfo.advance - 1;
            petInfo.level = _petInfo.level;
            // Fills the name labels and the current-value labels from the pre-advance copy.
            NewPetCalculateUtil.GetPetProDes(_attrNameList, _attrList, petInfo, 1, false, false);
            var unitAttribute = new DoubleTable();
            NewPetCalculateUtil.AddPetAttr(petInfo, unitAttribute, false, false);
            // Reads the static dictionary named _incTotalMap from UnitAttributeUtil through
            // ClassPrivateTool and empties it before CalculateIncTotalAttribute runs on this
            // table, so the computed totals start from nothing.
            var incTotalMap = ClassPrivateTool.GetStaticNoPublicField(typeof(UnitAttributeUtil), "_incTotalMap") as Dictionary<AttributeDefinition, double>;
            if (incTotalMap != null)
            {
                incTotalMap.Clear();
            }
            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "CalculateIncTotalAttribute", unitAttribute);

            // The left power label shows the fight power computed from the pre-advance attribute
            // table.
            _fightLabel.text = UnitCalculateUtil.GetFightPower(unitAttribute, 1).ToString();

            /** 进阶后属性*/
            petInfo.advance = petInfo.advance + 1;
            // The increment has put the copy back at the pet's current advance; passing null for
            // the name list keeps the names written by the first pass and fills only the
            // next-value labels.
            NewPetCalculateUtil.GetPetProDes(null, _nextAttrList, petInfo, 1, false, false);

            // A fresh table keeps the pre-advance attributes out of the post-advance total.
            unitAttribute = new DoubleTable();
            NewPetCalculateUtil.AddPetAttr(petInfo, unitAttribute, false, false);
            // The cache is cleared again so the "after" power does not include totals kept from
            // the "before" run.
            if (incTotalMap != null)
            {
                incTotalMap.Clear();
            }
            ClassPrivateTool.CallStaticMethod(typeof(UnitAttributeUtil), "CalculateIncTotalAttribute", unitAttribute);

            _fightNextLabel.text = UnitCalculateUtil.GetFightPower(unitAttribute, 1).ToString();
        }

        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
        }
        public override void OnEnable()
        {
        }
        public override void Start()
        {
        }
    }
}

/*
 * Panel showing an obtained pet: its model, quality sprite, name, attribute values and skills,
 * over a dynamic background. Awake wraps each child already in the skill grid as a PetNewSkillItem
 * host, and each AttrLabel child of the attribute grid as a value label, name label and
 * NumberAddLabel. Init then fills them from a PetNewInfo. PetDetailPanel inherits this class,
 * reads the protected _info and _skillGrid and reuses RefreshSkill. The skill pool grows from the
 * mounted PetSkillItem prefab when a list has more entries than the grid has children.
 */
using UnityEngine;
using Dalnoro.App.Loader;
using Dalnoro.App.Scene;
using Dalnoro.App.UI;
using Dalnoro.App;
using Dalnoro.App.Property;
using Dalnoro.App.Award;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Qingame.Utils;
using Dalnoro.Utils;
using System.Collections.Generic;
using Dalnoro.App.Util;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class PetGetPanel : IGameHotFixPanelInterface
    {
        private UIDynamicLoader _bgLoader;
        /// <summary>
        /// Init sets this whenever its argument is a PetNewInfo; subclasses read it after
        /// base.Init.
        /// </summary>
        protected PetNewInfo _info;
        private UISprite _qualityLabel;
        private UILabel _nameLabel;
        private UIPetModelView _loader;
        private List<HotfixItem> _skillItemList;
        #region 技能
        private GameObject _skillItem;
        protected UIGrid _skillGrid;
        #endregion
        private PrefabMount _mount;
        #region 属性
        private List<NumberAddLabel> _attAddList;
        private List<UILabel> _attributeLabelList;
        private List<UILabel> _attNameLabelList;
        private UIGrid _attrGrid;
        #endregion
        public override void Awake()
        {
            _loader = transform.Find("Model").AddComponent<UIPetModelView>();
            _qualityLabel = transform.Find("QualityLabel")?.GetComponent<UISprite>();
            _nameLabel = transform.Find("NameLabel").GetComponent<UILabel>();
            _mount = transform.GetComponent<PrefabMount>();
            _skillItem = _mount.GetGameObject("PetSkillItem");
            var drow = transform.Find("Drow");
            _skillGrid = drow.Find("Skill ").GetComponent<UIGrid>();
            _skillItemList = new List<HotfixItem>();
            // Children already under the grid become the first pool entries, in child order.
            for (int i = 0; i < _skillGrid.transform.childCount; i++)
            {
                var item = _skillGrid.GetChild(i).AddComponent<HotfixItem>();
                item.hotfixName = typeof(PetNewSkillItem).Name;
                item.InitAwake();
                _skillItemList.Add(item);
            }

            _attrGrid = drow.Find("Attr/AttrGrid").GetComponent<UIGrid>();
            _attributeLabelList = new List<UILabel>();
            _attAddList = new List<NumberAddLabel>();
            _attNameLabelList = new List<UILabel>();
            // Expects children named AttrLabel0 up to AttrLabel(childCount-1), each with a Label
            // child for the attribute name.
            for (int i = 0; i < _attrGrid.transform.childCount; i++)
            {
                var attrLabel = _attrGrid.transform.Find("AttrLabel" + i).GetComponent<UILabel>();
                _attAddList.Add(attrLabel.transform.AddComponent<NumberAddLabel>());
                _attNameLabelList.Add(attrLabel.transform.Find("Label").GetComponent<UILabel>());
                _attributeLabelList.Add(attrLabel);
            }
            _bgLoader = transform.Find("BgModel").AddComponent<UIDynamicLoader>();
            _bgLoader.Init(_bgLoader.gameObject, transform.GetComponentInParent<UIPanel>(), "Dynamic/Bg", 1137u);
            maskClickClose = true;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj != null && obj is PetNewInfo)
            {
                _info = obj as PetNewInfo;

                if (_info == null || _info.definition == null)
                {
                    return;
                }
                RefreshUI();
                // This checks the GameObject name. PetDetailPanel draws its own skill list, so
                // here only the newly unlocked skill is shown, as a one-item list with isShow
                // true.
                if (transform.name != "PetDetailPanel" && _info.currentUnLockSkillInfo != null)
                {
                    RefreshSkill(new List<PetNewSkillInfo>() { _info.currentUnLockSkillInfo }, true, null);
                }
            }
        }

        private void RefreshUI()
        {
            RefreshInfo();
            RefreshAttr();

        }

        private void RefreshInfo()
        {
            // Without a parent UIPanel, nothing in the info row is set, including the model.
            if (transform.GetComponentInParent<UIPanel>() == null)
            {
                return;
            }
            if (_info.definition != null && _info.modelId != 0)
            {
                _loader.InitNew(_info.modelId, 150);
            }
            HotNewPetQualityEnum.SetQualitySprite(_qualityLabel, _info.definition.quality, true);
            _nameLabel.text = _info.definition.name;
        }

        protected void RefreshSkill(List<PetNewSkillInfo> list, bool isShow = false, uint[] advenceSKills = null)
        {
            // All skill slots are hidden first and only list.Count of them are shown again, so a
            // null list leaves the grid empty.
            NGUITools.SetActiveChildren(_skillGrid.gameObject, false);

            if (list != null)
            {
                int index = 0;
                HotfixItem item = null;
                for (int i = 0; i < list.Count; i++)
                {
                    // index and i rise together. A slot is reused when the pool has one at
                    // position i; otherwise one is instantiated from the PetSkillItem prefab and
                    // added to the pool.
                    if (_skillItemList.Count <= index)
                    {
                        GameObject _itemGo = NGUITools.AddChild(_skillGrid.gameObject, _skillItem);
                        item = _itemGo.GetComponent<HotfixItem>();
                        if (item == null)
                        {
                            item = _itemGo.AddComponent<HotfixItem>();
                        }
                        item.hotfixName = typeof(PetNewSkillItem).Name;
                        item.InitAwake();
                        _skillItemList.Add(item);

                    }
                    else
                    {
                        item = _skillItemList[i];
                    }
                    item.gameObject.SetActive(true);
                    // Advance skill ids pair with skills by position; with three skills and two
                    // ids, the third skill gets none.
                    if (advenceSKills != null && advenceSKills.Length > i)
                    {
                        (item.panel as PetNewSkillItem).Init(list[i], i, isShow, advenceSKills[i]);
                    }
                    else
                    {
                        (item.panel as PetNewSkillItem).Init(list[i], i, isShow);
                    }

                    index++;
                }
                // Asks the grid to lay out the shown slots on its next update.
                _skillGrid.repositionNow = true;
            }
        }

        private void RefreshAttr()
        {
            // Writes attribute names and values for this pet into the parallel label lists built
            // in Awake.
            NewPetCalculateUtil.GetPetProDes(_attNameLabelList, _attributeLabelList, _info, 1, true, true);
        }

        public override void OnClose(GameObject button = null)
        {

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

/*
 * Shows a dependent slot's current level, bonus ratio and extra ratio beside the next level's
 * values, along with the item costs of reaching that next level, and sends the upgrade request.
 * Init finds the main pet from the dependents info and calls RefreshUI, which fills both label
 * columns and pools cost items under the cost grid. The upgrade button checks every cost locally
 * before sending the request. The upgrade event shows a success tip, then refreshes the panel, or
 * hides it when no further level exists. Listeners are attached in OnEnable and removed in
 * OnDisable.
 */
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PetDependentsUpPanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {

		
		private UnityEngine.GameObject PetDependentsUpCost;
		
        private UILabel _levelLabel;
        private UILabel _nextLevelLabel;

        private UILabel _addLabel;
        private UILabel _nextAddLabel;

        private UILabel _extraLabel;
        private UILabel _nextExtraLabel;

        private GameObject _upButton;

        private UIGrid _costGrid;

        private PetNewDependentsInfo _info;

        private PetNewInfo _petNewInfo;

        private PrefabMount  _mount;

        public override void Awake()
        {
            _mount = transform.GetComponent<PrefabMount>();
            this.PetDependentsUpCost = _mount.GetGameObject("PetDependentsUpCost");


            var grid = transform.Find("Grid");

            _levelLabel = grid.Find("LevelLabel").GetComponent<UILabel>();
            _addLabel = grid.Find("AddLabel").GetComponent<UILabel>();
            _extraLabel = grid.Find("ExtraLabel").GetComponent<UILabel>();

            var nextGrid = transform.Find("NextGrid");
            _nextLevelLabel = nextGrid.Find("LevelLabel").GetComponent<UILabel>();
            _nextAddLabel = nextGrid.Find("AddLabel").GetComponent<UILabel>();
            _nextExtraLabel = nextGrid.Find("ExtraLabel").GetComponent<UILabel>();

            _upButton = transform.Find("UpButton").gameObject;

            _costGrid = transform.Find("CostGrid").GetComponent<UIGrid>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            _info = obj as PetNewDependentsInfo;
            _petNewInfo = PetNewManager.GetPetInfoByUid(_info.mainId);

            RefreshUI();
        }

        private void RefreshUI()
        {
            _levelLabel.text = _info.level.ToString();
            var lvDef = _info.lvDef;
            if (lvDef != null)
            {
                // Ratios are stored as fractions and shown as percentages with up to two decimals:
                // 0.125 becomes "12.5%" and 0.1 becomes "10%".
                _addLabel.text = (lvDef.addRaito * 100).ToString("0.##") + "%";

                if (_info.isExtra)
                {
                    _extraLabel.text = (lvDef.extendAddRaito * 100).ToString("0.##") + "%";
                }
                else
                {
                    // When the extra bonus is not active, the value is still shown, wrapped in a
                    // grey colour tag.
                    _extraLabel.text = "[C][B2B2B2]" + (lvDef.extendAddRaito * 100).ToString("0.##") + "%[-][/C]";
                }

                // The next level is looked up as lvDef.level + 1. If that definition is missing,
                // the next-level column and the cost grid are not changed.
                var nextLvlDef = NewPetSpouseDefined.GetInstance().GetLevelDef(_info.def, lvDef.level + 1);
                if (nextLvlDef != null)
                {
                    _nextLevelLabel.text = nextLvlDef.level.ToString();
                    _nextAddLabel.text = (nextLvlDef.addRaito * 100).ToString("0.##") + "%";
                    if (_info.isExtra)
                    {
                        _nextExtraLabel.text = (nextLvlDef.extendAddRaito * 100).ToString("0.##") + "%";
                    }
                    else
                    {
                        _nextExtraLabel.text = "[C][B2B2B2]" + (nextLvlDef.extendAddRaito * 100).ToString("0.##") + "%[-][/C]";
                    }
                    // The costs shown are those of the next level, with costItems and costNum
                    // paired by index.
                    var max = GetMax(nextLvlDef);
                    for (int i = 0; i < max; i++)
                    {
                        PetDependentsUpCost item = null;
                        if (i < _costList.Count)
                        {
                            item = _costList[i];
                            item.gameObject.SetActive(true);
                        }
                        else
                        {
                            var hostfixItem = NGUITools.AddChild(_costGrid.gameObject, this.PetDependentsUpCost).GetComponent<HotfixItem>();
                            if (hostfixItem.panel == null)
                            {
                                hostfixItem.InitWithHotfixName(typeof(PetDependentsUpCost).Name);
                            }
                            item = hostfixItem.panel as PetDependentsUpCost;
                            _costList.Add(item);
                        }
                        item.Init(nextLvlDef.costItems[i], nextLvlDef.costNum[i]);
                    }

                    for (int i = max; i < _costList.Count; i++)
                    {
                        _costList[i].gameObject.SetActive(false);
                    }
                    _costGrid.Reposition();
                }
            }
        }

        /// <summary>
        /// Returns how many cost pairs can be used: 0 if either array is null, otherwise the
        /// shorter length. For example, 3 items and 2 amounts give 2.
        /// </summary>
        private int GetMax(NewPetSpouseLevelDefintion lvDef)
        {
            if (lvDef.costItems == null || lvDef.costNum == null)
            {
                return 0;
            }
            return Math.Min(lvDef.costItems.Length, lvDef.costNum.Length);
        }
        public override void OnClose(UnityEngine.GameObject button = null)
        {}

        public override void OnDestory()
        {}

        public override void OnDisable()
        {
            UIEventListener.Get(_upButton).onClick -= OnUpClick;

            PetNewManager.OnUpDependents -= OnUpDependents;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_upButton).onClick += OnUpClick;

            PetNewManager.OnUpDependents += OnUpDependents;
        }

        private void OnUpDependents(uint uid, uint pos)
        {
            if (_info == null)
            {
                return;
            }
            // Whether the panel stays open depends on a definition existing for _info.level + 1.
            // The success tip shows in either case.
            var lvDef = NewPetSpouseDefined.GetInstance().GetLevelDef(_info.def, _info.level + 1);
            UIManager.ShowFloatTips(LangDefined.GetText("升级成功"),1);
            if (lvDef != null)
            {
                RefreshUI();
            }
            else
            {
                UIManager.HideModule("PetDependentsUpPanel");
            }
        }

        private void OnUpClick(GameObject go)
        {
            // Nothing happens if there is no next-level definition or the main pet was not found.
            var lvDef = NewPetSpouseDefined.GetInstance().GetLevelDef(_info.def, _info.level + 1);
            if (lvDef != null)
            {
                if (_petNewInfo != null)
                {
                    var count = GetMax(lvDef);
                    for (int i = 0; i < count; i++)
                    {
                        // Stops at the first cost the player cannot cover and shows a tip instead
                        // of sending the request.
                        if (ItemManager.GetItemCount(lvDef.costItems[i]) < lvDef.costNum[i])
                        {

                            UIManager.ShowFloatTips(LangDefined.GetText("资源不足,无法升级"),1);
                            return;
                        }
                    }
                    PetNewManager.ReqUpDependents(_petNewInfo, _info.pos, 1);
                }

            }
        }

        public override void Start()
        {}

        private List<PetDependentsUpCost> _costList = new List<PetDependentsUpCost>();
        
    }
}

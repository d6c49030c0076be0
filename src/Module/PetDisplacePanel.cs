/*
 * Lets the player exchange qualities between a chosen pet and a second pet picked from a filtered
 * list, showing both pets, the exchange cost and a resource bar. Init takes the first pet and
 * hides the panel if none is given. Clicking the second slot opens a selection module, whose
 * confirm callback sets the second pet and refreshes the cost list. The exchange button checks the
 * costs again, takes any team members off the team, then asks for confirmation with the resulting
 * pet names before sending the exchange request. The panel hides when the exchange event arrives.
 */
using Dalnoro.App;
using Dalnoro.App.UI;
using Dalnoro.App.Loader;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Property;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class PetDisplacePanel : Dalnoro.Hotfix.IGameHotFixPanelInterface
    {


        private UIWidget _displaceButton;

        private GameObject _selectInfo;
        private UILabel _selectLevelLabel;
        private UISprite _selectRarity;
        private CommonIcon _selectIcon;

        private GameObject _displaceItem;
        private GameObject _displaceInfo;
        private UILabel _displaceLevelLabel;
        private UISprite _displaceRarity;
        private CommonIcon _displaceIcon;

        private PetNewInfo _selectPet;
        private PetNewInfo _displacePet;

        private AlertInfo _alertInfo;

        private UIScrollView _needSV;
        private UIGrid _needGrid;

        private List<PetNewInfo> _selectList;
        private PrefabMount _prefabMount;

        private UnityEngine.GameObject PetDisplaceCostItem;

        private UnityEngine.GameObject _resContainer;

        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = transform.GetComponent<PrefabMount>();

            this.PetDisplaceCostItem = _prefabMount.GetGameObject("PetDisplaceCostItem");
            _displaceButton = transform.Find("DisplaceButton").GetComponent<UIWidget>();

            var mainTrans = transform.Find("SelectItem");
            _selectInfo = mainTrans.Find("Info").gameObject;
            _selectLevelLabel = _selectInfo.transform.Find("LevelLabel").GetComponent<UILabel>();
            // The null-conditional leaves _selectRarity null when the Info node has no child named
            // Rarity.
            _selectRarity = _selectInfo.transform.Find("Rarity")?.GetComponent<UISprite>();
            _selectIcon = AssetManager.AddUIComponent<CommonIcon>(mainTrans.Find("Icon").gameObject);

            var otherTrans = transform.Find("DisplaceItem");
            _displaceItem = otherTrans.gameObject;
            _displaceInfo = otherTrans.Find("Info").gameObject;
            _displaceLevelLabel = _displaceInfo.transform.Find("LevelLabel").GetComponent<UILabel>();
            // The second slot's icon component is not added here. RefreshDisplace adds it on first
            // use, which is why RefreshSelect checks it for null.
            _displaceRarity = _displaceInfo.transform.Find("Rarity")?.GetComponent<UISprite>();

            _needSV = transform.Find("NeedScrollView").GetComponent<UIScrollView>();
            _needGrid = _needSV.transform.Find("Need").GetComponent<UIGrid>();

            _resContainer = transform.Find("ResContainer").gameObject;

            // Adds a resource bar for the pet exchange id and coins inside _resContainer.
            AddBar(HotfixItemFixedId.PetExchange, (uint)ServerItemType.Coins);
        }
        private void AddBar(params uint[] ids)
        {
            var barItemInfoList = ComponentUtil.CreateResourceBar(ids);

            var info = new ResourcesToolBarInfo();
            info.parent = _resContainer;
            info.infoList = barItemInfoList;
            UIManager.ShowWidget("ResourcesToolBar", "PetDisplacePanelResourcesToolBar", info, "tl");
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // The second pet is cleared on every Init, so each opening starts with only the first
            // pet chosen.
            _displacePet = null;

            _selectPet = obj as PetNewInfo;
            if (_selectPet == null)
            {
                UIManager.HideModule("PetDisplacePanel");
                return;
            }
            RefreshSelect();


        }

        /// <summary>
        /// Also resets the second slot: hides its info, greys the button, hides the cost entries
        /// and drops the cached candidate list so it is rebuilt for the new first pet.
        /// </summary>
        private void RefreshSelect()
        {
            Dalnoro.Hotfix.HotCommonIcon.Init(_selectIcon, _selectPet, false);
            _selectLevelLabel.text = _selectPet.level.ToString();
            HotNewPetQualityEnum.SetQualitySprite(_selectRarity, _selectPet.definition.quality, true);

            _displaceInfo.SetActive(false);
            _displaceButton.SetGray(true);
            NGUITools.SetActiveChildren(_needGrid.gameObject, false);
            _selectList = null;
            if (_displaceIcon != null)
            {
                _displaceIcon.Clear();
            }
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {}

        public override void OnDestory()
        {}

        /// <summary>
        /// Besides removing handlers, this drops the alert info and the candidate cache, so the
        /// next opening rebuilds both.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_displaceButton.gameObject).onClick -= OnDisplaceClick;
            UIEventListener.Get(_displaceItem).onClick -= OnSelectClick;

            PetNewManager.OnPetExchange -= OnPetExchange;

            _alertInfo = null;
            _selectList = null;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_displaceButton.gameObject).onClick += OnDisplaceClick;
            UIEventListener.Get(_displaceItem).onClick += OnSelectClick;

            PetNewManager.OnPetExchange += OnPetExchange;
        }

        private void OnPetExchange(uint uid1, uint uid2)
        {
            UIManager.HideModule("PetDisplacePanel");
        }

        private void OnSelectClick(GameObject go)
        {
            // The alert info is created once per enable and carries OnConfirm as the callback for
            // the selection module.
            if (_alertInfo == null)
            {
                _alertInfo = new AlertInfo();
                _alertInfo.OnConfirm = OnConfirm;
            }


            // The candidate list is built once and reused until RefreshSelect or OnDisable clears
            // it.
            if (_selectList == null)
            {
                _selectList = new List<PetNewInfo>();
                var petList = PetNewManager.petList;
                var exchangeQualities = PetUpgradeDefined.GetInstance().GetPetExchange(_selectPet.quality);


                for (int i = 0; i < petList.Count; i++)
                {
                    var info = petList[i];

                    if (info == _selectPet)
                    {
                        continue;
                    }
                    // Skips the first pet itself, and any pet matching it in quality, level,
                    // advance and dependents. A remaining pet qualifies only if its quality is
                    // among the exchange qualities for the first pet's quality.
                    if (info.quality == _selectPet.quality
                        && info.level == _selectPet.level && info.advance == _selectPet.advance && info.IsDependentsEqual(_selectPet))
                    {
                        continue;
                    }
                    if (exchangeQualities.Contains(info.quality))
                    {
                        _selectList.Add(info);
                    }
                }
            }
            // Opens the selection module on every click, even when the candidate list is empty.
            UIManager.ShowModule("PetNewSelectPanel", new object[] { _selectList, _alertInfo, true, true });


        }

        private void OnConfirm(object obj)
        {
            var info = obj as PetNewInfo;
            if (info != null)
            {
                // Choosing the same pet again does nothing; a different pet refreshes the second
                // slot and the costs.
                if (info != _displacePet)
                {
                    _displacePet = info;
                    RefreshDisplace();
                }
            }

        }

        private void RefreshDisplace()
        {

            // The icon component is added on the first refresh and kept for the rest of the
            // panel's life.
            if (_displaceIcon == null)
            {
                _displaceIcon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("DisplaceItem/Icon").gameObject);
            }
            // With no second pet, the slot is emptied, the button is greyed and the cost entries
            // are hidden.
            if (_displacePet == null)
            {
                _displaceInfo.SetActive(false);
                _displaceIcon.Clear();
                _displaceButton.SetGray(true);
                NGUITools.SetActiveChildren(_needGrid.gameObject, false);
                return;
            }

            _displaceInfo.SetActive(true);
            Dalnoro.Hotfix.HotCommonIcon.Init(_displaceIcon, _displacePet, false);
            _displaceLevelLabel.text = _displacePet.level.ToString();
            HotNewPetQualityEnum.SetQualitySprite(_displaceRarity, _displacePet.definition.quality, true);
            var canAfford = true;
            // The cost is looked up by the pair of qualities, first pet then second pet. It is
            // used only when both arrays exist and have equal length; otherwise the button is
            // greyed and no costs show.
            var exchangeDef = PetUpgradeDefined.GetInstance().GetPetExchangeDef(_selectPet.quality, _displacePet.quality);
            if (exchangeDef != null && exchangeDef.costItems != null && exchangeDef.costNum != null
                && exchangeDef.costItems.Length == exchangeDef.costNum.Length)
            {
                for (int i = 0; i < exchangeDef.costItems.Length; i++)
                {
                    PetDisplaceCostItem costItem = null;
                    if (i < _needList.Count)
                    {
                        costItem = _needList[i];
                        costItem.gameObject.SetActive(true);
                    }
                    else
                    {
                        var hostfixItem = NGUITools.AddChild(_needGrid.gameObject, this.PetDisplaceCostItem).GetComponent<HotfixItem>();
                        if (hostfixItem.panel == null)
                        {
                            hostfixItem.InitWithHotfixName(typeof(PetDisplaceCostItem).Name);
                        }
                        costItem = hostfixItem.panel as PetDisplaceCostItem;
                        _needList.Add(costItem);
                    }

                    costItem.Init(exchangeDef.costItems[i], exchangeDef.costNum[i]);
                    // Affordability is no longer checked after the first shortfall, but every cost
                    // entry is still filled in. For costs (5, 10) with holdings (6, 3), both
                    // entries show and the button turns grey.
                    if (canAfford)
                    {
                        if (ItemManager.GetItemCount(exchangeDef.costItems[i]) < exchangeDef.costNum[i])
                        {
                            canAfford = false;
                        }
                    }
                }
                for (int i = exchangeDef.costItems.Length; i < _needList.Count; i++)
                {
                    _needList[i].gameObject.SetActive(false);
                }
                _needGrid.Reposition();
                _needSV.ResetPosition();
                _displaceButton.SetGray(!canAfford);
            }
            else
            {
                _displaceButton.SetGray(true);
                NGUITools.SetActiveChildren(_needGrid.gameObject, false);
            }
        }

        private void OnDisplaceClick(GameObject go)
        {
            if (_displacePet == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未添加置换灵宠"),1);
            }
            else
            {
                var exchange = PetUpgradeDefined.GetInstance().GetPetExchangeDef(_selectPet.quality, _displacePet.quality);
                if (exchange == null)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("无法进行当前置换"),1);
                }
                else
                {
                    //这里判断资源够不够
                    if (exchange.costItems != null && exchange.costNum != null && exchange.costItems.Length == exchange.costNum.Length)
                    {
                        // Costs are checked again at click time against current holdings. If the
                        // cost arrays are missing or differ in length, no check runs and the flow
                        // continues.
                        for (int i = 0; i < exchange.costItems.Length; i++)
                        {
                            if (ItemManager.GetItemCount(exchange.costItems[i]) < exchange.costNum[i])
                            {
                                UIManager.ShowFloatTips(LangDefined.GetText("资源不足,无法置换!"),1);
                                return;
                            }
                        }
                    }
                    // Any of the two pets that are in the team are taken off it in one request,
                    // before the confirmation dialog appears.
                    var teamUids = new List<uint>();
                    if (_selectPet.isTeam)
                    {
                        teamUids.Add(_selectPet.uid);
                    }
                    if (_displacePet.isTeam)
                    {
                        teamUids.Add(_displacePet.uid);
                    }
                    if (teamUids.Count > 0)
                    {
                        PetNewManager.ReqPetDownLine(teamUids);
                    }

                    // Each pet's new definition keeps its own cultivate line but takes the other
                    // pet's quality. If either lookup fails, no dialog and no request follow.
                    var selectNewDef = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(_selectPet.definition.cultivateUids, _displacePet.quality);
                    var displaceNewDef = PetUpgradeDefined.GetInstance().GetPetDefByCultivateUidAndQuality(_displacePet.definition.cultivateUids, _selectPet.quality);

                    if (selectNewDef != null && displaceNewDef != null)
                    {
                        var message = string.Format(LangDefined.GetText("{0}与{1}进行置换后，将获得{2}与{3}，置换后结果无法撤销，是否确定？"),
                        GetColorByQuality(_selectPet.definition.name, (byte)_selectPet.quality),
                        GetColorByQuality(_displacePet.definition.name, (byte)_displacePet.quality),
                        GetColorByQuality(selectNewDef.name, selectNewDef.quality),
                        GetColorByQuality(displaceNewDef.name, displaceNewDef.quality));
                        //加个二次提醒弹窗
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", message, (o) =>
                        {
                            // The exchange request is sent only from the dialog's confirm
                            // callback.
                            PetNewManager.ReqPetExchange(_selectPet, _displacePet);
                        });
                    }
                }
            }

        }

        /// <summary>
        /// Green quality uses a fixed colour tag. All other qualities go through TextColorUtil, and
        /// the result is wrapped in [C]...[/C].
        /// </summary>
        public string GetColorByQuality(string text, byte quality)
        {
            if (quality == (byte)ServerPetQualityType.Green)
            {
                return "[C][009007]" + text + "[-][/C]";
            }
            return string.Format("[C]{0}[/C]", Dalnoro.Utils.TextColorUtil.GetColorByQuality(text, quality));
        }
        public override void Start()
        {}

        /// <summary>
        /// Pools cost entries. Entries beyond the current cost count are hidden, not destroyed.
        /// </summary>
        private List<PetDisplaceCostItem> _needList = new List<PetDisplaceCostItem>();
        public PetDisplacePanel() : base() { }
    }
}

/*
 * Lets the player pick equipment of one equipment id to spend as a cost, then hands the picks to a
 * confirm callback. Init takes the id, the required count and an AlertInfo, and lists every owned
 * equipment with that id in a loop scroll view. Inscription equipment is split into one entry per
 * inscription plus one entry for the rest. Taps on items arrive through OnItemSelectEvent, which
 * toggles entries in the static selectList that items also read when they draw. OK passes that
 * list to AlertInfo.OnConfirm and hides the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class EquipCostSelectPanel : Hotfix.IGameHotFixPanelInterface
    {
        private GameObject _noLabel;
        private HotfixCurrencyLoopScrollView _svList;

        private PrefabMount _prefabMount;

        private GameObject _okButton;

        private AlertInfo _alertInfo;

        private uint _equipId;

        private int _selectNum;

        /// <summary>
        /// Static so that EquipCostSelectItem can read the selection state while drawing. It is
        /// cleared at every Init, and this same instance is what OnConfirm receives.
        /// </summary>
        public static List<EquipInfo> selectList = new List<EquipInfo>();

        public override void Awake()
        {
            maskClickClose = false;
            _noLabel = transform.Find("NoEquipLabel").gameObject;
            _svList = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            _prefabMount = transform.GetComponent<PrefabMount>();
            GameObject itemObj = _prefabMount.GetGameObject("EquipCostSelectItem");
            _svList.ConfigScrollView(itemObj, ArrangeDirection.HORIZONTAL, 132, 132, 0, 6);

            _okButton = transform.Find("OkButton").gameObject;
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            selectList.Clear();
            // Expects {uint equipId, int selectNum, AlertInfo}; any other argument keeps the
            // values from the previous Init.
            if (obj is object[])
            {
                object[] arr = obj as object[];
                _equipId = (uint)arr[0];
                _selectNum = (int)arr[1];
                _alertInfo = arr[2] as AlertInfo;
            }
            EquipDefinition def = EquipDefined.GetInstance().GetEquipDefinition(_equipId);
            // An unknown id returns before the scroll view or the empty label is touched.
            if (def == null)
            {
                return;
            }
            List<EquipInfo> sameEquips = EquipManager.list.FindAll(p => p.equipId == _equipId);
            if (sameEquips.Count > 0)
            {
                // Stacks with inscriptions are replaced by the expanded copies from
                // AddInscriptionArtifact. Stacks without any are kept as they are, in source
                // order.
                if (def.part == (byte)HeroPart.INSCRIPTION)//铭文要单独处理
                {
                    List<EquipInfo> sourceList = new List<EquipInfo>();
                    sourceList.AddRange(sameEquips);
                    sameEquips.Clear();
                    for (int i = 0; i < sourceList.Count; i++)
                    {
                        EquipInfo info = sourceList[i];
                        EquipInscriptionGroupInfo groupInfo = Hotfix.HotEquipInfoUtil.GetEquipInscriptionGroupInfo(info);
                        if (groupInfo != null && groupInfo.dict.Count > 0)
                        {
                            AddInscriptionArtifact(sameEquips, info, groupInfo);
                        }
                        else
                        {
                            sameEquips.Add(info);
                        }
                    }
                }

                var infoList = new List<HotfixCurrencyLoopBaseInfo>();

                for (int i = 0; i < sameEquips.Count; i++)
                {
                    var baseInfo = new HotfixCurrencyLoopBaseInfo();
                    baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    baseInfo.hotfixExtendedDict["info"] = sameEquips[i];
                    infoList.Add(baseInfo);
                }


                _svList.Init(infoList, -1);

                _noLabel.SetActive(false);
            }
            else
            {
                // Empty case: clears the view and shows the no-equipment label.
                _svList.Init(null, -1);
                _noLabel.SetActive(true);
            }
        }

        /// <summary>
        /// Expands one stack into list entries: first one copy holding the count not covered by
        /// inscriptions, then one count-1 copy per inscription, in the reverse of GetListAndSort's
        /// order. A stack of 5 with 2 inscriptions yields counts 3, 1, 1, and a stack of 2 with 2
        /// inscriptions yields only the two single copies.
        /// </summary>
        private static void AddInscriptionArtifact(List<EquipInfo> equipList, EquipInfo equipInfo, EquipInscriptionGroupInfo groupInfo)
        {
            if (equipInfo.count > groupInfo.dict.Count)
            {
                // Only CopyValueOnly copies are added, so changing counts or inscriptions here
                // leaves the owned EquipInfo as it is.
                EquipInfo copyInfo = EquipInfo.CopyValueOnly(equipInfo);
                copyInfo.count = equipInfo.count - groupInfo.dict.Count;
                equipList.Add(copyInfo);
            }
            List<EquipInscriptionInfo> inscriptionList = groupInfo.GetListAndSort();
            inscriptionList.Reverse();
            foreach (var item in inscriptionList)
            {
                EquipInfo copyInfo = EquipInfo.CopyValueOnly(equipInfo);
                copyInfo.count = 1;
                Hotfix.HotEquipInfoUtil.SetEquipInscriptionInfo(copyInfo, item);
                equipList.Add(copyInfo);
            }
        }

        public override void OnClose(GameObject button = null)
        {
            
        }

        public override void OnDestory()
        {
            
        }

        public override void OnDisable()
        {
            _svList.OnItemSelectEvent -= OnItemSelectEvent;
            UIEventListener.Get(_okButton).onClick -= OnOkClick;
        }

        public override void OnEnable()
        {
            _svList.OnItemSelectEvent += OnItemSelectEvent;
            UIEventListener.Get(_okButton).onClick += OnOkClick;
        }

        private void OnOkClick(GameObject go)
        {
            // The callback is optional; without one, OK only closes the panel.
            if (_alertInfo != null && _alertInfo.OnConfirm != null)
            {
                _alertInfo.OnConfirm(selectList);
            }
            UIManager.HideModule(HotfixUIModuleName.EquipCostSelectPanel);
        }

        private void OnItemSelectEvent(GameObject go, bool arg2)
        {
            HotfixCurrencyLoopBaseItem item = go.GetComponent<HotfixCurrencyLoopBaseItem>();
            if (item != null && item.panel is EquipCostSelectItem)
            {
                EquipCostSelectItem panel = item.panel as EquipCostSelectItem;
                // Tapping a selected entry deselects it; tapping any other entry selects it if
                // there is room.
                if (selectList.Contains(panel.equipInfo))
                {
                    selectList.Remove(panel.equipInfo);
                    panel.SetSelect(false);
                }
                else
                {
                    // SelectAll sums the counts of the picked entries and is checked before the
                    // new entry is added, so the new entry's own count is not included. With 4
                    // required and 3 picked, an entry of count 3 is still accepted, giving 6.
                    if (SelectAll() < _selectNum)
                    {
                        selectList.Add(panel.equipInfo);
                        panel.SetSelect(true);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(Defined.LangDefined.GetText("选择数量已满足要求"), 1f);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the total count over all selected entries, not the number of entries.
        /// </summary>
        int SelectAll()
        {
            int total = 0;
            for (int i = 0; i < selectList.Count; i++)
            {
                total += selectList[i].count;
            }
            return total;
        }

        public override void Start()
        {
            
        }
    }
}

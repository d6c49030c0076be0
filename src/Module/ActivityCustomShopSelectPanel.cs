/*
 * Runs the custom gift choice dialog for one activity definition. The top grid holds one
 * ActivityCustomRewardItem per group whose type string yields more than one element. A flag marks
 * the group being edited (_curIndex), and the scroll list below shows that group's options as
 * ActivityCustomShopSelectItem entries. Choices are kept as temporary selections in
 * ActivitySelectGiftManager. Each OnSelectCustomItemTemp notification refreshes the Next button,
 * which is grayed while the current group has no choice and is replaced by Confirm once every
 * group is chosen. Confirm commits the choices and hides the panel, and OnDisable discards any
 * temporary choices that remain.
 */
using System;
using System.Collections.Generic;

using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Mount;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 自选礼包选择界面
    /// </summary> 
    public class ActivityCustomShopSelectPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Prefabs cloned into the two grids; the matching item lists grow as needed and are
        /// reused, with extra entries hidden.
        /// </summary>
        GameObject ActivityCustomRewardItem;
        GameObject ActivityCustomShopSelectItem;
        List<ActivityCustomRewardItem> _rewardItems = new List<ActivityCustomRewardItem>();
        List<ActivityCustomShopSelectItem> _selectItems = new List<ActivityCustomShopSelectItem>();

        private PrefabMount _prefabMount;
        private UIGrid _rewardGrid;//上面的整个数值的item
        private UIScrollView _selectScrollView;//最下面的滚动面板
        private UIGrid _selectGrid;
        
        private GameObject _selectFlag;
        private BaseChildActivityDefinition _customDef;

        private GameObject _nextBtn;
        private UIWidget _nextWidget;
        private GameObject _confirmBtn;
        private GameObject _closeBtn;

        private int _curIndex;//当前处于第几组，从0开始
        public override void Awake()
        {
            _prefabMount = this.transform.GetComponent<PrefabMount>();
            this.ActivityCustomRewardItem = _prefabMount.GetGameObject("ActivityCustomRewardItem");
            this.ActivityCustomShopSelectItem = _prefabMount.GetGameObject("ActivityCustomShopSelectItem");
            _rewardGrid = this.transform.Find("RewardGrid").GetComponent<UIGrid>();
            _selectScrollView = this.transform.Find("SelectScrollView").GetComponent<UIScrollView>() ;
            _selectGrid = _selectScrollView.transform.Find("Grid").GetComponent<UIGrid>();
            
            _selectFlag = this.transform.Find("SelectFlag").gameObject;
            _nextBtn = this.transform.Find("NextBtn").gameObject;
            _confirmBtn = this.transform.Find("ConfirmBtn").gameObject;
            _closeBtn = this.transform.Find("CloseButton").gameObject;
            _nextWidget = _nextBtn.GetComponent<UIWidget>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj is read as an object array: element 0 is the definition, and the optional
            // element 1 is the group to open with.
            var objs = obj as object[];
            if (objs.Length > 0)
            {
                _customDef = objs[0] as BaseChildActivityDefinition;
            }
            
            _curIndex = 0;
            if (objs.Length > 1)
            {
                _curIndex = (int)objs[1];
            }
            else
            {
                // Without a given group, the dialog opens at the first group that still lacks a
                // choice; when no group is missing one, it opens at the first group that has
                // options.
                var nextUnSelcet = GetNextUnSelceted();
                if (nextUnSelcet == -1)
                {
                    //说明已经全选满了
                    _curIndex = GetNextCanSelect(0);
                }
                else
                {
                    _curIndex = nextUnSelcet;
                }
            }
            // Order matters: reward slots must exist and be laid out before InitCustomRewardFlag
            // copies a slot's position onto the flag.
            RefreshNextBtn();
            InitRewardList();
            InitCustomRewardFlag();
            InitSelectList();
            

            if (ActivitySelectGiftManager.IsAllSelcet(_customDef))
            {
                _confirmBtn.SetActive(true);
                _nextBtn.SetActive(false);
            }
            else
            {
                _confirmBtn.SetActive(false);
                _nextBtn.SetActive(true);
            }
        }

        private void InitRewardList()
        {
            var types = ActivitySelectGiftManager.GetCustomTypes(_customDef);
            int isShow = 0;
            for (int i = 0; i < types.Length; i++)
            {
                // Groups whose type string yields one element or fewer get no slot, so the slot
                // index isShow can be smaller than the group index i. Example: element counts 3,
                // 1, 4 place groups 0 and 2 in slots 0 and 1.
                var san = types[i].ToByteArray(',');
                if (san.Length > 1)
                {
                    var awardItem = GetRewardItem(isShow);
                    awardItem.gameObject.SetActive(true);
                    awardItem.InitCustomRewardItem(_customDef, i);
                    // Removing before adding keeps one subscription per reused slot when Init runs
                    // again.
                    awardItem.OnClickCustomRewardItem -= OnClickCustomRewardItem;
                    awardItem.OnClickCustomRewardItem += OnClickCustomRewardItem;
                    isShow++;
                }
            }
            // Slots left over from an earlier, longer list are hidden.
            for (int i = isShow; i < _rewardItems.Count; i++)
            {
                _rewardItems[i].gameObject.SetActive(false);
            }
            
            
            _rewardGrid.Reposition();
        }
        private void InitCustomRewardFlag()
        {
            // Recounts with the same filter as InitRewardList to find which visible slot holds
            // group _curIndex, then moves the flag onto that slot; if the group has no slot, the
            // flag stays where it was.
            var types = ActivitySelectGiftManager.GetCustomTypes(_customDef);
            int isShow = 0;
            for (int i = 0; i < types.Length; i++)
            {
                var san = types[i].ToByteArray(',');
                if (san.Length > 1)
                {
                    if (i == _curIndex)
                    {
                        if (_rewardItems.Count > isShow)
                        {
                            _selectFlag.transform.position = _rewardItems[isShow].gameObject.transform.position;
                        }

                    }
                    isShow++;
                }
            }
        }
        private void InitSelectList()
        {
            var list = ActivitySelectGiftManager.GetCustomAwardList(_customDef, _curIndex);
            var selectIdx = ActivitySelectGiftManager.GetCustomItemSelet(_customDef.id, _customDef.subId, _curIndex, true);
            // Each option gets its position i as its index, which is the value stored as the
            // group's choice when it is clicked.
            for (int i = 0; i < list.Count; i++)
            {
                var item = GetSelectItem(i);
                item.gameObject.SetActive(true);
                item.Init(_customDef, _curIndex , i, list[i]);
            }
            for (int i = list.Count; i < _selectItems.Count; i++)
            {
                _selectItems[i].gameObject.SetActive(false);
            }
            _selectGrid.Reposition();
            _selectScrollView.ResetPosition();
        }

        private ActivityCustomRewardItem GetRewardItem(int index)
        {
            // Returns the slot at this position, or clones the prefab under the grid, binds it by
            // hotfix name and awakes it. InitRewardList asks for positions in increasing order, so
            // a new slot lands at the requested position.
            if (index < _rewardItems.Count)
            {
                return _rewardItems[index];
            }

            GameObject item = NGUITools.AddChild(_rewardGrid.gameObject, ActivityCustomRewardItem);

            HotfixItem HFitem = item.GetComponent<HotfixItem>();
            HFitem.hotfixName = "ActivityCustomRewardItem";
            ActivityCustomRewardItem rewardItem = HFitem.InitAwake().panel as ActivityCustomRewardItem;
            _rewardItems.Add(rewardItem);
            return rewardItem;
        }


        private ActivityCustomShopSelectItem GetSelectItem(int index)
        {
            if (index < _selectItems.Count)
            {
                return _selectItems[index];
            }

            GameObject item = NGUITools.AddChild(_selectGrid.gameObject, ActivityCustomShopSelectItem);

            HotfixItem Awakeitem = item.GetComponent<HotfixItem>();
            Awakeitem.hotfixName = "ActivityCustomShopSelectItem";
            var selectItem = Awakeitem.InitAwake().panel as ActivityCustomShopSelectItem;
            _selectItems.Add(selectItem);
            return selectItem;
        }
        
        

        private bool IsCurSelected()
        {
            // True when the group being edited already has a temporary choice.
            return ActivitySelectGiftManager.GetCustomItemSelet(_customDef.id, _customDef.subId, _curIndex,true) != -1;
        }

        private int GetNextUnSelceted()
        {
            // Visits indexes starting at _curIndex and wrapping around through the modulo,
            // returning the first one that has no choice, or -1 when every checked index has one;
            // called from Init with _curIndex 0, so indexes run in plain order.
            var types = ActivitySelectGiftManager.GetCustomTypes(_customDef);
            int nextUnSelceted = -1;
            for (int i = 0; i < types.Length; i++)
            {
                int checkIndex = (i + _curIndex) % types.Length;
                var san = types[i].ToByteArray(',');
                if (san.Length > 1)
                {
                    if (ActivitySelectGiftManager.GetCustomItemSelet(_customDef.id, _customDef.subId, checkIndex,true) == -1)
                    {
                        nextUnSelceted = checkIndex;
                        break;
                    }
                }
            }

            return nextUnSelceted;
        }

        /// <summary>
        /// 从当前元素往后找
        /// </summary>
        /// <param name="offset"></param>
        /// <returns></returns>
        private int GetNextCanSelect(int offset)
        {
            // Walks from _curIndex + offset, wrapping around, and returns the first group whose
            // type string yields more than one element, or -1 when none does or types is empty.
            // Example: 4 groups, _curIndex 3 and offset 1 check 0, 1, 2, 3; if only group 2
            // qualifies, 2 is returned.
            var types = ActivitySelectGiftManager.GetCustomTypes(_customDef);
            int nextUnSelceted = -1;
            for (int i = 0; i < types.Length; i++)
            {
                int checkIndex = (i + _curIndex + offset) % types.Length;
                var san = types[checkIndex].ToByteArray(',');
                if (san.Length > 1)
                {
                    nextUnSelceted = checkIndex;
                    break;
                }
            }

            return nextUnSelceted;
        }
        private void RefreshNextBtn()
        {
            // Next is grayed rather than hidden while the current group has no choice; OnClickNext
            // checks the same condition before moving on.
            if (IsCurSelected())
            {
                _nextWidget.SetGray(false);
            }
            else
            {
                _nextWidget.SetGray(true);
            }
        }
        public override void OnClose(GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_confirmBtn).onClick += OnClickConfirm;
            UIEventListener.Get(_nextBtn).onClick += OnClickNext;
            ActivitySelectGiftManager.OnSelectCustomItemTemp += OnSelctItemTemp;
        }
        private void OnSelctItemTemp(uint activityId, uint subId, int customIdx)
        {
            // Runs for any group's notification and only refreshes the buttons, since the reward
            // and option items listen for their own group.
            RefreshNextBtn();
            if (ActivitySelectGiftManager.IsAllSelcet(_customDef))
            {
                _confirmBtn.SetActive(true);
                _nextBtn.SetActive(false);
            }
            else
            {
                _confirmBtn.SetActive(false);
                _nextBtn.SetActive(true);
            }
        }
        public override void OnDisable()
        {
            // Temporary choices are dropped whenever the panel is disabled, so an unconfirmed
            // selection does not carry over to the next opening.
            ActivitySelectGiftManager._customSelectTemp.Clear();
            UIEventListener.Get(_confirmBtn).onClick -= OnClickConfirm;
            UIEventListener.Get(_nextBtn).onClick -= OnClickNext;
            ActivitySelectGiftManager.OnSelectCustomItemTemp -= OnSelctItemTemp;
            // Unsubscribes every created slot, hidden ones included; InitRewardList subscribes the
            // shown slots again on the next Init.
            for (int i = 0; i < _rewardItems.Count; i++)
            {
                _rewardItems[i].OnClickCustomRewardItem -= OnClickCustomRewardItem;
            }
        }

        private void OnClickCustomRewardItem(BaseChildActivityDefinition customDef, int customIndex)
        {
            // Switches editing to the clicked group and redraws the flag and option list for it.
            _curIndex = customIndex;
            InitCustomRewardFlag();
            InitSelectList();
        }
        private void OnClickNext(GameObject gameObject)
        {
            // Next moves on only when the current group has a choice, then goes to the next group
            // with options after it, wrapping to the start.
            if (!IsCurSelected())
            {
                return;
            }
            _curIndex = GetNextCanSelect(1);
            InitCustomRewardFlag();
            InitSelectList();
            RefreshNextBtn();
        }

        private void OnClickConfirm(GameObject gameObject)
        {
            // Commits before hiding, since OnDisable clears the temporary choices.
            ActivitySelectGiftManager.ConfirmSelect(_customDef.id, _customDef.subId);
            UIManager.HideModule(HotfixUIModuleName.ActivityCustomShopSelectPanel, true);
        }
        private void OnClickCancel(GameObject gameObject)
        {

        }
        public override void Start()
        {
            
        }
    }
}

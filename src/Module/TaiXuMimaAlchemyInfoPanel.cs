/*
 * Shows a details panel for one alchemy recipe: its fixed rewards, the rewards from its rare drop
 * group, and its material costs and duration scaled by the chosen batch count, with a confirm
 * action. Init takes the recipe id as a uint and looks up the definition. It sizes the embedded
 * batch counter before drawing, because the cost rows and the time read the counter's current
 * value. The counter's onChangeBack callback re-runs RefreshCost on every change, so the amounts,
 * the time and the confirm button's gray state follow the count. Reward and cost rows are pooled
 * in lists and reused; rows not needed are hidden, not destroyed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.Defined;
using Qingame;
using Dalnoro.Mount;
using Dalnoro.App.Utils;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.App.Scene;
using Dalnoro.App.Loader;
using Dalnoro.App.TimeDate;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.Award;

namespace Dalnoro.Module
{
    public class TaixuAlchemyInfoPanel:Dalnoro.Hotfix.IGameHotFixPanelInterface
    {
        PrefabMount _prefabMount;
        UIScrollView _awardSv;
        UIGrid _awardGrid;
        GameObject rareEmptyLabel;
        UIScrollView _awardRareSv;
        UIGrid _awardRareGrid;
        UITable _costTable;
        UILabel _costTimeLabel;
        UILabel _nameLabel;
        private GameObject _confirmBtn;
        private UIWidget _confirmWidge;
        private TaixuAlchemyBatchCounter _counter;

        List<AlchemyInfoAwardItem> _awardList = new List<AlchemyInfoAwardItem>();
        List<AlchemyInfoAwardItem> _awardRareList = new List<AlchemyInfoAwardItem>();
        List<TaixuAlchemyResourceItem> _resouces = new List<TaixuAlchemyResourceItem>();
        private uint _id;
        TaixuMirageAlchemyDefinition def;

        /// <summary>
        /// Caches child widgets by fixed hierarchy paths. If a node is renamed or moved, Find
        /// returns null and the chained GetComponent or gameObject access throws. _counter is
        /// assigned only here and every refresh uses it.
        /// </summary>
        public override void Awake()
        {
            maskClickClose = false;

            _prefabMount = this.transform.GetComponent<PrefabMount>();
            _awardGrid = this.transform.Find("Bg/AwardScrollView/Grid").GetComponent<UIGrid>();
            _awardSv = this.transform.Find("Bg/AwardScrollView").GetComponent<UIScrollView>();
            
            _awardRareGrid = this.transform.Find("Bg/AwardRareScrollView/Grid").GetComponent<UIGrid>();
            _awardRareSv = this.transform.Find("Bg/AwardRareScrollView").GetComponent<UIScrollView>();
            rareEmptyLabel = this.transform.Find("Bg/rareEmptyLabel").gameObject;
            
            _costTable= this.transform.Find("Bg/costGrid").GetComponent<UITable>();
            _costTimeLabel = this.transform.Find("Bg/timeLabel").GetComponent<UILabel>();
            _nameLabel = this.transform.Find("Bg/Title/TitleLabel").GetComponent<UILabel>();

            _confirmBtn = this.transform.Find("Bg/confirmBtn").gameObject;
            _confirmWidge = _confirmBtn.GetComponent<UIWidget>();

            // The count widget gets a HotfixItem created from the counter's type name; the as-cast
            // yields null if the created panel is not a TaixuAlchemyBatchCounter.
            HotfixItem it = this.transform.Find("Bg/CountOperModule").gameObject.AddComponent<HotfixItem>();
            it.InitWithHotfixName(typeof(TaixuAlchemyBatchCounter).Name);
            _counter = it.panel as TaixuAlchemyBatchCounter;

        }

        /// <summary>
        /// Only a boxed uint is accepted as the recipe id; any other argument, including null,
        /// hides the panel at once. The counter is refreshed before RefreshUI because the cost rows
        /// and the time read its CurrentValue.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            if (obj is uint)
            {
                this._id =(uint) obj;
                this.def = TaixuMirageAlchemyDefined.GetInstance().GetDef(this._id);

                RefreshBatchCounter();
                RefreshUI();
            }
            else
            {
                
                UIManager.HideModule(HotfixUIModuleName.TaixuAlchemyInfoPanel, true);
            }
        }

        /// <summary>
        /// The largest batch is the smallest of three limits: the recipe's batchNum, the remaining
        /// times of a limited award, and, for each material, the whole batches that owned stock can
        /// pay for. Example: batchNum 10; a limit of 5 with 3 used leaves 2; a material costing 4
        /// per batch with 7 owned allows 1; maxCount ends at 1.
        /// </summary>
        void RefreshBatchCounter()
        {
            _counter.minCount = 1;
            int maxCount = this.def.batchNum;
            
            //根据次数限制设置最大数量
            if (this.def.limitAwardId != 0)
            {
                bool isLimitCount;
                int limitCountTime = AwardManager.GetAwardIsLimit(this.def.limitAwardId, out isLimitCount);

                if (isLimitCount)
                {
                    int curTimes = AwardManager.GetTimes(this.def.limitAwardId);
                    // If curTimes already exceeds the limit this is negative, so maxCount can end
                    // at 0 or below. The readers of CurrentValue below treat a non-positive count
                    // as 1.
                    int cantGetTimes = limitCountTime - curTimes;

                    if (maxCount > cantGetTimes)
                    {
                        maxCount = (int)cantGetTimes;
                    }
                }
            }

            //根据材料设置最大数量
            if (maxCount > 0)
            {
                // The per-batch cost is costNums scaled by param3 of the level definition of the
                // building found by id 8, then floored. RefreshCostResouce computes the shown
                // amounts the same way.
                TaixuMirageBuildLvDefinition buildlv = TaixuMirageManager.GetBuildInfoById(8).levelDef;
                for (int i = 0; i < def.costIds.Length; i++)
                {
                    uint costId = def.costIds[i];

                    long oncecost = (long)Mathf.Floor(def.costNums[i] * buildlv.param3.ToFloat());
                    // A per-batch cost that floors to zero cannot limit the batch. It is skipped,
                    // which also avoids a long division by zero.
                    if (oncecost <= 0) continue;
                    // Integer division counts whole batches only: 7 owned at 4 per batch gives 1.
                    int costCount = (int)(ItemManager.GetItemCount(costId) / oncecost);

                    if (maxCount > costCount)
                    {
                        maxCount = costCount;
                        // At zero no further material can raise the result, so the loop stops
                        // early.
                        if (maxCount == 0) break;
                    }
                }
            }

            // Setting maxCount re-clamps the old value. CurrentValue is then reset to 1, so each
            // opening starts at one batch, still subject to the clamp.
            _counter.maxCount = maxCount;
            
            _counter.CurrentValue = 1;
        }

        /// <summary>
        /// Redraws the three sections for the current recipe. Rewards do not depend on the count;
        /// costs do.
        /// </summary>
        public void RefreshUI()
        {
            RefreshAward();
            RefreshRareAward();
            RefreshCost();
        }

        /// <summary>
        /// Total duration is the recipe's costTime scaled by param2 of the level definition,
        /// floored, then multiplied by the count. Example: costTime 600, param2 0.5, count 3 gives
        /// 3 * 300 = 900 seconds.
        /// </summary>
        void RefreshCost()
        {
            RefreshCostResouce();

            int count = _counter.CurrentValue;
            if (count <= 0)
                count = 1;

            var curInfo = TaixuMirageManager.GetBuildInfoById(8);
            var lvdef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(curInfo.id, curInfo.level);
            // The per-batch time is widened to long before multiplying by the count, then narrowed
            // to uint for TimeUtil.Format.
            _costTimeLabel.text = TimeUtil.Format((uint)(count * (long)(uint)Mathf.Floor(def.costTime * lvdef.param2.ToFloat())));
            
            _nameLabel.text = def.name;

            TaixuMirageManager.GetAlchemyInfo(_id);

            // The result only sets the gray look of the confirm widget. OnClickConfirm checks
            // again, with the flag true, before sending.
            if (!TaixuMirageManager.VerifyUseAlchemy(_id,false,count))
            {
                _confirmWidge.SetGray(true);
            }
            else
            {
                _confirmWidge.SetGray(false);
            }

            
        }

        /// <summary>
        /// Shows one row per entry of awardIds, paired by index with awardNums. Rows are created
        /// from the prefab mount's template when the pool is short. If rows times cellWidth reaches
        /// the scroll panel's view width, grid and content pivot are set to the left, otherwise to
        /// the center. Example: 5 rows of width 100 in a 450-wide view go left.
        /// </summary>
        void RefreshAward()
        {
            // Hiding every pooled row first keeps rows left over from a recipe with more awards
            // from staying visible.
            foreach (var item in _awardList)
            {
                item.gameObject.SetActive(false);
            }

            for (int i = 0; i < def.awardIds.Length; i++)
            {
                uint id = def.awardIds[i];
                uint awardCount = def.awardNums[i];



                if (i < _awardList.Count)
                {
                    _awardList[i].gameObject.SetActive(true);
                    _awardList[i].Show(id, awardCount);
                }
                else
                {
                    AlchemyInfoAwardItem item = new AlchemyInfoAwardItem();

                    GameObject go = NGUITools.AddChild(_awardGrid.gameObject, _prefabMount.GetGameObject("AlchemyInfoAwardItem"));

                    item.Init(go);
                    _awardList.Add(item);

                    _awardList[i].Show(id, awardCount);
                }
            }

            if (def.awardIds.Length * _awardGrid.cellWidth >= _awardSv.GetComponent<UIPanel>().GetViewSize().x)
            {
                _awardGrid.pivot = UIWidget.Pivot.Left;
                _awardSv.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                _awardGrid.pivot = UIWidget.Pivot.Center;
                _awardSv.contentPivot = UIWidget.Pivot.Center;
            }

            _awardGrid.Reposition();
            _awardSv.ResetPosition();
        }

        /// <summary>
        /// Fills rare rows from the drop definitions of the recipe's rareAwardGroup, skipping
        /// entries flagged isEmpty or with a number of zero. awardnum counts only shown rows and
        /// indexes the pool, so skipped entries leave no gaps. The empty label shows when no row is
        /// shown, and the alignment test uses awardnum rather than the size of the drop list.
        /// </summary>
        void RefreshRareAward()
        {
            foreach (var item in _awardRareList)
            {
                item.gameObject.SetActive(false);
            }
            var dofList = DropDefined.GetInstance().GetDropDefinitionList(def.rareAwardGroup);

            int awardnum = 0;
            for (int i = 0; i < dofList.Count; i++)
            {
                var dof = dofList[i].GetDropDefinitionSpecificData();
                uint id = dof.itemId;
                int awardCount = dof.number;
                if (dofList[i].isEmpty)
                    continue;
                if(awardCount == 0)
                    continue;
                if (awardnum < _awardRareList.Count)
                {
                    _awardRareList[awardnum].gameObject.SetActive(true);
                    _awardRareList[awardnum].Show(id, (uint)awardCount);
                }
                else
                {
                    AlchemyInfoAwardItem item = new AlchemyInfoAwardItem();

                    GameObject go = NGUITools.AddChild(_awardRareGrid.gameObject, _prefabMount.GetGameObject("AlchemyInfoAwardItem"));

                    item.Init(go);
                    _awardRareList.Add(item);

                    _awardRareList[awardnum].Show(id, (uint)awardCount);
                }
                awardnum++;
            }

            rareEmptyLabel.gameObject.SetActive(awardnum==0);

            if (awardnum * _awardRareGrid.cellWidth >= _awardRareSv.GetComponent<UIPanel>().GetViewSize().x)
            {
                _awardRareGrid.pivot = UIWidget.Pivot.Left;
                _awardRareSv.contentPivot = UIWidget.Pivot.Left;
            }
            else
            {
                _awardRareGrid.pivot = UIWidget.Pivot.Center;
                _awardRareSv.contentPivot = UIWidget.Pivot.Center;
            }

            _awardRareGrid.Reposition();
            _awardRareSv.ResetPosition();
        }

        /// <summary>
        /// Each cost row shows the count times the floored per-batch cost. Example: costNum 10,
        /// param3 1.5 and count 2 give 2 * 15 = 30. The level definition is looked up by the
        /// building's id and level here, while RefreshBatchCounter reads levelDef directly.
        /// </summary>
        void RefreshCostResouce()
        {
            int count = _counter.CurrentValue;
            if (count <= 0)
                count = 1;

            var curInfo = TaixuMirageManager.GetBuildInfoById(8);
            var lvdef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(curInfo.id, curInfo.level);

            foreach (var item in _resouces)
            {
                item.gameObject.SetActive(false);
            }

            for (int i = 0; i < def.costIds.Length; i++)
            {


                uint costId = def.costIds[i];

                uint costNum = def.costNums[i];
      

                if (i < _resouces.Count)
                {
                    _resouces[i].gameObject.SetActive(true);
                    _resouces[i].Show(costId, count * (long)Mathf.Floor(costNum * lvdef.param3.ToFloat()));
                }
                else
                {

                    TaixuAlchemyResourceItem item = new TaixuAlchemyResourceItem();
                    GameObject go = NGUITools.AddChild(_costTable.gameObject, _prefabMount.GetGameObject("costItem"));

                    item.Init(go);
                    _resouces.Add(item);

                    _resouces[i].Show(costId,count* (long)Mathf.Floor(costNum* lvdef.param3.ToFloat()));
                }

            }
            // Reposition lays out the rows that are active after the loop.
            _costTable.Reposition();
        }
        

        /// <summary>
        /// Subscriptions here are removed in OnDisable in matching pairs, so enabling the panel
        /// again does not stack duplicate handlers.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_confirmBtn).onClick += OnClickConfirm;
            _counter.onChangeBack += onChangeBack;
        }

        public override void OnDisable()
        {

            UIEventListener.Get(_confirmBtn).onClick -= OnClickConfirm;
            _counter.onChangeBack -= onChangeBack;
        }

        /// <summary>
        /// Only costs, time and the confirm state depend on the count, so the reward lists are not
        /// rebuilt.
        /// </summary>
        private void onChangeBack()
        {
            RefreshCost();
        }

        public override void OnClose(GameObject button = null)
        {

        }


        public override void Start()
        {
           
        }

        public override void OnDestory()
        {
            
        }


        /// <summary>
        /// Applies the same non-positive-to-1 rule to the count and checks it again with the flag
        /// true. On success it sends the request and hides the panel; a failed check leaves the
        /// panel open.
        /// </summary>
        public void OnClickConfirm(GameObject btn)
        {
            int count = _counter.CurrentValue;
            if (count <= 0)
                count = 1;
            if (TaixuMirageManager.VerifyUseAlchemy(def.id, true,count))
            {
                TaixuMirageManager.ReqUseAlchemy(def.id,count);
              
                UIManager.HideModule(HotfixUIModuleName.TaixuAlchemyInfoPanel, true);
            }
        }
    }

    /// <summary>
    /// One cost row. Init must run before Show: it binds the row's texture, adds an IconLoad and
    /// finds costLabel. Show loads the icon from "Icon/Prop" and colors the amount red when owned
    /// stock is below it, white otherwise.
    /// </summary>
    public class TaixuAlchemyResourceItem
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        public UILabel label;
        public UITexture icon;
        public IconLoad iconLoad;

        public void Init(GameObject go)
        {
            this.gameObject = go;

            icon = gameObject.GetComponent<UITexture>();
            iconLoad = gameObject.AddComponent<IconLoad>();
            label = transform.Find("costLabel").GetComponent<UILabel>();
        }

        public void Show(uint id,long count)
        {
            iconLoad.Init("Icon/Prop", id);
            label.text = TextUtil.ShowCostNum(count);
            if (ItemManager.GetItemCount(id) < count)
            {
                label.color = Color.red;
            }
            else
            {
                label.color = Color.white;
            }
        }
    }

    /// <summary>
    /// One reward row. Init attaches a CommonIcon and a UIDragScrollView, so drags on the icon move
    /// the scroll view that contains it. Show displays the count with long-press tips.
    /// </summary>
    public class AlchemyInfoAwardItem
    {
        public GameObject gameObject;
        public Transform transform { get { return gameObject.transform; } }
        private CommonIcon icon;

        public void Init(GameObject go)
        {
            this.gameObject = go;

            this.icon = AssetManager.AddUIComponent<CommonIcon>(gameObject);

            this.icon.gameObject.AddComponent<UIDragScrollView>();
        }

        public void Show(uint id,long count)
        {
            UIUtil.UpdateIconShow(icon, id, (byte)IconSystemType.ALL, count, false, icon.gameObject, TipsTriggerType.LongPress, (byte)StarShowType.BigNumber);
        }
    }

    /// <summary>
    /// Holds an integer clamped between minCount and maxCount. It is changed by the plus and minus
    /// buttons, the jump-to-max and jump-to-min buttons, and typed input, and it reports each real
    /// change through onChangeBack.
    /// </summary>
    public class TaixuAlchemyBatchCounter : Dalnoro.Hotfix.IGameHotFixItemInterface
    {
        public Action onChangeBack;

        //加减符号
        private Transform _addButton;

        private Transform _cancelButton;

        private Transform _addMaxButton;

        private Transform _cancelMaxButton;

        private BoxCollider _box;

        private UIInput _numInput;

        private UILabel _numLaber;

        //最大值
        private int _maxCount = 0;
        /// <summary>
        /// Assigning CurrentValue to itself re-clamps it against the new maximum and rewrites the
        /// input and label, even when the value does not change.
        /// </summary>
        public int maxCount
        {
            get
            {
                return _maxCount;
            }
            set
            {
                _maxCount = value;

                CurrentValue = CurrentValue;
            }
        }

        //最小值
        [HideInInspector]
        public int minCount = 0;

        private int _currentValue = -1;// 调整初始值为非法值，保证进入后if有效

        public override void Awake()
        {

            this._addButton = transform.Find("AddButton");
            this._cancelButton = this.transform.Find("CutDownButton");
            this._addMaxButton = transform.Find("AddMaxButton");
            this._cancelMaxButton = this.transform.Find("CutMaxButton");
            this._numInput = this.transform.Find("CountSliderBar/CntLabel").GetComponent<UIInput>();
            this._numLaber = this.transform.Find("CountSliderBar/CntLabel").GetComponent<UILabel>();


            _box = _numInput.transform.GetComponent<BoxCollider>();
        }

        private bool _isChanged = false;
        /// <summary>
        /// Registered as a late-frame callback only after the input text changes. The typed text is
        /// applied on the next left mouse press, or while any touch is active; the callback then
        /// unregisters itself, and the setter clamps the parsed value.
        /// </summary>
        void UpdateLate()
        {

            if (UnityEngine.Input.GetMouseButtonDown(0) || UnityEngine.Input.touchCount > 0)
            {
                if (_isChanged == true)
                {
                    _isChanged = false;

                    Qingame.Utils.Tick.RemoveFrameLateInvoke(UpdateLate);
                    
                    CurrentValue = _numInput.value.ToInt32();
                }
            }
        }

        public bool isFresh;
        public int CurrentValue
        {
            get
            {
                return _currentValue;
            }
            set
            {
                // The value is clamped before it is compared. At max 5, ++ yields 6, which clamps
                // back to 5, so nothing changes and no callback fires.
                int newValue = Mathf.Clamp(value, minCount, maxCount);
                if (newValue != _currentValue)
                {
                    _currentValue = newValue;
                    isFresh = true;
                    if (onChangeBack != null)
                    {
                        onChangeBack();
                    }
                }


                //修改上限显示文本
                _numInput.value = _currentValue.ToString();
                // The input and label are rewritten on every assignment. A stored value of 0 or
                // less shows as 1 over the max, the same way the panel treats a count below 1.
                if (_currentValue <= 0)
                {
                    _numLaber.text = string.Format("{0}/{1}", 1, maxCount);
                }
                else
                {
                    _numLaber.text = string.Format("{0}/{1}", _currentValue, maxCount);
                }
            }
        }

        public override void OnDestory()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(UpdateLate);
        }

        /// <summary>
        /// Dropping the pending late-frame callback keeps typed text from being applied while
        /// hidden. The handlers OnEnable added are detached here.
        /// </summary>
        public override void OnDisable()
        {
            Qingame.Utils.Tick.RemoveFrameLateInvoke(UpdateLate);

            if (_addButton != null)
            {
                UIEventListener.Get(_addButton.gameObject).onClick -= OnAddButtonPress;
            }
            if (_cancelButton != null)
            {
                UIEventListener.Get(_cancelButton.gameObject).onClick -= OnRemoveButtonPress;
            }


            if (_addMaxButton != null)
            {
                UIEventListener.Get(_addMaxButton.gameObject).onClick -= OnAddMaxButtonClick;
            }
            if (_cancelMaxButton != null)
            {
                UIEventListener.Get(_cancelMaxButton.gameObject).onClick -= OnCanecelMaxButtonClick;
            }
            EventDelegate.Remove(_numInput.onChange, OnNumInputChanged);
        }

        public override void OnEnable()
        {

            if (_addButton != null)
            {
                UIEventListener.Get(_addButton.gameObject).onClick += OnAddButtonPress;
            }
            if (_cancelButton != null)
            {
                UIEventListener.Get(_cancelButton.gameObject).onClick += OnRemoveButtonPress;
            }

            if (_addMaxButton != null)
            {
                UIEventListener.Get(_addMaxButton.gameObject).onClick += OnAddMaxButtonClick;
            }
            if (_cancelMaxButton != null)
            {
                UIEventListener.Get(_cancelMaxButton.gameObject).onClick += OnCanecelMaxButtonClick;
            }
            EventDelegate.Add(_numInput.onChange, OnNumInputChanged);
        }

        /// <summary>
        /// Removing before adding keeps exactly one registered callback however many edits arrive
        /// before the next press.
        /// </summary>
        private void OnNumInputChanged()
        {
            _isChanged = true;
            Qingame.Utils.Tick.RemoveFrameLateInvoke(UpdateLate);
            Qingame.Utils.Tick.AddFrameLateInvoke(UpdateLate);
        }

        private void OnRemoveButtonPress(GameObject go)
        {
            --CurrentValue;
        }


        private void OnAddButtonPress(GameObject go)
        {
            ++CurrentValue;
        }

        private void OnAddMaxButtonClick(GameObject ob)
        {

            CurrentValue = maxCount;
        }

        private void OnCanecelMaxButtonClick(GameObject ob)
        {
            CurrentValue = minCount;
        }

        /// <summary>
        /// Shows or hides the four buttons and toggles the input's collider, which NGUI needs for
        /// the input to receive clicks.
        /// </summary>
        public void SetEnabled(bool flag)
        {
            if (_addButton != null)
            {
                _addButton.gameObject.SetActive(flag);
            }
            if (_cancelButton != null)
            {
                _cancelButton.gameObject.SetActive(flag);
            }
            if (_addMaxButton != null)
            {
                _addMaxButton.gameObject.SetActive(flag);
            }
            if (_cancelMaxButton != null)
            {
                _cancelMaxButton.gameObject.SetActive(flag);
            }
            _box.enabled = flag;
        }



        public override void Start()
        {

        }
    }
   
}

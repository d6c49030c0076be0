/*
 * Builds and runs the pile-prize activity panel. Init places the activity's child prizes in order:
 * first on the tiles already under Left/Grid, then up to Num award slots in the vertical grid,
 * then the rest in the horizontal grid. It then selects the first tile. The selected tile's prize
 * drives the Info area: progress bar, step text, reward icons, and which of the complete sprite,
 * go button and claim button shows. A claim click flies an effect to the tile, then a coroutine
 * dissolves the tile and sends the request. Tile clicks, target updates and pushes for this
 * activity all lead to RefreshSubUI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using HotfixItem = Dalnoro.Module.HotfixItem;

namespace Dalnoro.Module
{
    public class ActivityTediousPilePrizePanel : IGameHotFixActivityPanelInterface
    {
        /// <summary>
        /// Filled in Awake with one tile per child of Left/Grid, in child order. Its count decides
        /// how many prizes go to tiles before the award grids.
        /// </summary>
        private List<ActivityTediousPileItem> _itemList = new List<ActivityTediousPileItem>();

        /// <summary>
        /// 图标列表
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();

        /// <summary>
        /// Number of prizes placed in the vertical grid after the tiles. With 4 tiles and Num 3,
        /// prizes 0 to 3 go to tiles, 4 to 6 to the vertical grid, and 7 onward to the horizontal
        /// grid.
        /// </summary>
        public static int Num = 3;

        /// <summary>
        /// Award slots are kept across Init calls and reused by their index within the horizontal
        /// group.
        /// </summary>
        private List<ActivityTediousPileAward> _horizontalList = new List<ActivityTediousPileAward>();

        private List<ActivityTediousPileAward> _verticalList = new List<ActivityTediousPileAward>();

        /// <summary>
        /// Prefab taken from PrefabMount in Awake and cloned for each award slot that is not yet
        /// cached.
        /// </summary>
        private GameObject ActivityTediousPileAward;

        private UIScrollView _sv;
        private UIGrid _grid;
        
        private UILabel _infoDesLabel;

        private GameObject _goButton;

        private GameObject _completeSprite;

        private UIProgressBar _bar;
        private UILabel _stepLabel;

        private UISprite _getAwardButton;

        private UIGrid _itemGrid;

        private UIGrid _horizontalGrid;
        private UIGrid _verticalGrid;

        /// <summary>
        /// Tile whose prize the Info area shows. Every Init resets it to the first tile.
        /// </summary>
        private ActivityTediousPileItem _selectItem;

        private TweenPosition _effect;

        private PrefabMount _prefabMount;

        /// <summary>
        /// SubId of the prize whose claim is animating. The coroutine acts only while the selected
        /// tile still has this subId, and sets it back to 0 once the request is sent.
        /// </summary>
        private uint _getSubId = 0;

        /// <summary>
        /// Running claim coroutine. It is stopped before a new claim starts, on every sub-UI
        /// refresh, and on disable.
        /// </summary>
        private Coroutine _getCoroutine;
        private UILabel _timeLabel;
        private UILabel _desLabel;

        public override void ActivityListInfoToReset()
        {
            
        }

        public override void Awake()
        {
            Transform infotransform = transform.Find("Info");

            _sv = infotransform.Find("ScrollView").GetComponent<UIScrollView>();
            _grid = _sv.transform.Find("Grid").GetComponent<UIGrid>();
            
            _infoDesLabel = infotransform.transform.Find("DesLabel").GetComponent<UILabel>();

            _goButton = infotransform.Find("GoButton").gameObject;

            // Hidden until a claim plays it.
            _effect = infotransform.Find("Effect").GetComponent<TweenPosition>();
            _effect.gameObject.SetActive(false);
            _getAwardButton = infotransform.Find("GetAwardBtn").GetComponent<UISprite>();

            _completeSprite = infotransform.Find("CompleteSprite").gameObject;

            _bar = infotransform.Find("Bar").GetComponent<UIProgressBar>();
            _stepLabel = _bar.transform.Find("StepLabel").GetComponent<UILabel>();
            
            Transform lefttransform = transform.Find("Left");
            _itemGrid = lefttransform.Find("Grid").GetComponent<UIGrid>();
            // Wraps each child already under Left/Grid in a HotfixItem bound to
            // ActivityTediousPileItem, so the number of tiles comes from the scene, not from the
            // prize data.
            for (int i = 0; i < _itemGrid.transform.childCount; i++)
            {
                HotfixItem hotfixItem = _itemGrid.transform.GetChild(i).AddComponent<HotfixItem>();
                hotfixItem.InitWithHotfixName(typeof (ActivityTediousPileItem).Name);
                _itemList.Add(hotfixItem.panel as ActivityTediousPileItem);
            }

            _horizontalGrid = lefttransform.Find("Horizontal").GetComponent<UIGrid>();
            _verticalGrid = lefttransform.Find("Vertical").GetComponent<UIGrid>();
            
            _prefabMount = transform.GetComponent<PrefabMount>();
            ActivityTediousPileAward = _prefabMount.GetGameObject("ActivityTediousPileAward");

            _timeLabel = this.transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = this.transform.Find("DesLabel").GetComponent<UILabel>();
        }

        public override void CompleteBg(GameObject go)
        {
            
        }

        public override void CompleteTitle(GameObject go)
        {
            
        }

        public override void Init(ActivityInfo info)
        {
            _selectItem = null;
            // Prizes are placed in the order of the definition's childList, matched to handler
            // entries by subId. A child with no match does not use up an index, so later prizes
            // move up one place.
            List<PilePrizeInfo> prizeInfos = ActivityManager.activityPilePrizeHandler.GetListById(info);
            int index = 0;
            if (prizeInfos != null)
            {
                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    ActivityPilePrizeDefinition childDef = activityInfo.definition.childList[i] as ActivityPilePrizeDefinition;

                    var pilePrizeInfo = prizeInfos.Find((PilePrizeInfo p) => p.subId == childDef.subId);

                    if (pilePrizeInfo != null)
                    {
                        if (index < _itemList.Count)
                        {
                            _itemList[index].Init(pilePrizeInfo);
                        }
                        else if (index < _itemList.Count + Num)
                        {
                            int findex = index - _itemList.Count;
                            ActivityTediousPileAward temp = null;
                            if (findex < _verticalList.Count)
                            {
                                temp = _verticalList[findex];
                            }
                            else
                            {
                                // New slots are cloned from the prefab. InitWithHotfixName runs
                                // only if the clone's HotfixItem has no panel yet, and the slot is
                                // then cached for the next Init.
                                HotfixItem languageDropDown =
                                    NGUITools.AddChild(_verticalGrid.gameObject, ActivityTediousPileAward)
                                        .GetComponent<HotfixItem>();
                                if (languageDropDown.panel == null)
                                {
                                    languageDropDown.InitWithHotfixName(typeof (ActivityTediousPileAward).Name);
                                }
                                temp = languageDropDown.panel as ActivityTediousPileAward;
                                _verticalList.Add(temp);
                            }

                            temp.Init(pilePrizeInfo, info);
                        }
                        else
                        {
                            // Every prize past the vertical band goes to the horizontal grid,
                            // counted from its index 0.
                            int fhindex = index - _itemList.Count -Num;
                            ActivityTediousPileAward temp = null;
                            if (fhindex < _horizontalList.Count)
                            {
                                temp = _horizontalList[fhindex];
                            }
                            else
                            {
                                HotfixItem languageDropDown = NGUITools.AddChild(_horizontalGrid.gameObject, ActivityTediousPileAward).GetComponent<HotfixItem>();
                                if (languageDropDown.panel == null)
                                {
                                    languageDropDown.InitWithHotfixName(typeof(ActivityTediousPileAward).Name);
                                }
                                temp = languageDropDown.panel as ActivityTediousPileAward;
                                _horizontalList.Add(temp);
                            }

                            temp.Init(pilePrizeInfo, info);

                        }

                        index++;
                    }
                }
            }

            // Repositions both grids after all slots are placed, so newly cloned children are laid
            // out.
            _horizontalGrid.Reposition();
            _verticalGrid.Reposition();
            // Selection always returns to the first tile on Init, whatever was selected before.
            _selectItem = _itemList[0];
            _selectItem.SetSelect(true);
            _desLabel.text = info.definition.des;
            RefreshTime();
            RefreshSubUI();
        }

        private void RefreshTime()
        {
            // Fills the label at once instead of waiting a second. Removing before adding keeps a
            // single per-second registration when Init runs again.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
        }

        private void SecondsInvoke()
        {
            string tempstring = string.Empty;
            // GetActivityTimeDes writes the text into the out string, which is then shown as is.
            ActivityManager.GetActivityTimeDes(out tempstring, activityInfo, true);
            _timeLabel.text = tempstring;
        }
        
        private void RefreshSubUI()
        {
            if (_selectItem != null && _selectItem.prizeInfo != null)
            {
                // A refresh during a claim animation stops the coroutine and hides the fly effect,
                // so that claim's dissolve and request do not happen.
                if (_getCoroutine != null)
                {
                    Tick.StopCoroutineInvoke(_getCoroutine);
                    _effect.gameObject.SetActive(false);
                }
                long step = 0;
                long targetStep = 0;
                // GetActivityStep fills current and target step through ref. With step 3 and
                // target 10, the label reads "3/10" and the bar is set to 0.3.
                ActivityManager.activityPilePrizeHandler.GetActivityStep(_selectItem.prizeInfo, ref step, ref targetStep);

                _stepLabel.text = step.ToString() + "/" + targetStep.ToString();
                _bar.value = (float) step/targetStep;
                _infoDesLabel.text = _selectItem.prizeInfo.Definition.des;
                
                ActivityItemList currentList = _selectItem.prizeInfo.Definition.getList;

                // Icons are reused by index; new ones come from the icon cache only when this list
                // is longer than any list shown before. Icons past the list's length are hidden by
                // the next loop.
                for (int i = 0; i < currentList.list.Count; i++)
                {
                    AwardInfoDefinition infoDef = currentList.list[i];
                    CommonIcon icon = null;
                    if (i < _iconList.Count)
                    {
                        icon = _iconList[i];
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(icon);
                    }
                    // Lets a drag that starts on an icon scroll the reward view.
                    icon.AddComponent<UIDragScrollView>();
                    UIUtil.UpdateIconShow(icon, infoDef.id, infoDef.type, (long) infoDef.count, false, icon.gameObject);
                }
                
                for (int i = currentList.list.Count; i < _iconList.Count; i++)
                {
                    _iconList[i].gameObject.SetActive(false);
                }
                _grid.Reposition();
                
                // Same limit rule as the tiles. The order of cases matters: used up shows only the
                // complete sprite; a complete step shows an active claim button; otherwise a
                // non-zero tran shows the go button, and a zero tran shows a greyed claim button.
                int[] limit = _selectItem.prizeInfo.Definition.GetLimit();
                int times = limit[0];
                bool ishave = limit[1] == 1;
                int daylimit = _selectItem.prizeInfo.getTimes;
                if (ishave && daylimit >= times)
                {
                    _completeSprite.SetActive(true);
                    _goButton.SetActive(false);
                    _getAwardButton.gameObject.SetActive(false);
                }
                else if (_selectItem.prizeInfo.IsStepComplete)
                {
                    _completeSprite.SetActive(false);
                    _goButton.SetActive(false);
                    _getAwardButton.gameObject.SetActive(true);
                    _getAwardButton.SetGray(false);
                }
                else
                {
                    _completeSprite.SetActive(false);
                    if (_selectItem.prizeInfo.Definition.tran != 0)
                    {
                        _goButton.SetActive(true);
                        _getAwardButton.gameObject.SetActive(false);
                    }
                    else
                    {
                        _goButton.SetActive(false);
                        _getAwardButton.gameObject.SetActive(true);
                        _getAwardButton.SetGray(true);
                    }
                }
            }
        }
        /// <summary>
        /// Re-checks the limit and step before claiming, so a click on a greyed button or on a
        /// used-up prize only refreshes the description text.
        /// </summary>
        private void OnGetClick(GameObject go)
        {
            if (_selectItem != null && _selectItem.prizeInfo != null)
            {
                _infoDesLabel.text = _selectItem.prizeInfo.Definition.des;
                int[] limit = _selectItem.prizeInfo.Definition.GetLimit();
                int times = limit[0];
                bool ishave = limit[1] == 1;
                int daylimit = _selectItem.prizeInfo.getTimes;

                if (!ishave || daylimit < times)
                {
                    if (_selectItem.prizeInfo.IsStepComplete)
                    {
                        // Records which prize started the claim, so the coroutine can tell whether
                        // the selection changed while it waited.
                        _getSubId = _selectItem.prizeInfo.subId;
                        if (_getCoroutine != null)
                        {
                            Tick.StopCoroutineInvoke(_getCoroutine);
                        }

                        _getCoroutine = Tick.StartCoroutineInvoke(CoroutineInvoke());

                        // Moves the effect onto the tile in world space and uses that local
                        // position as the tween's target. It then resets the effect to 'from' and
                        // plays forward, so the effect flies from its scene position to the tile.
                        _effect.transform.position = _selectItem.transform.position;
                        _effect.to = _effect.transform.localPosition;
                        _effect.transform.localPosition = _effect.from;
                        _effect.gameObject.SetActive(true);
                        _effect.enabled = true;
                        _effect.ResetToStart();
                        _effect.PlayForward();
                    }
                }
            }
        }

        /// <summary>
        /// One second after the click, the tile starts dissolving and the effect hides. After
        /// another 0.5 s, the tile dissolves again and the award request is sent. Each step is
        /// skipped if another tile was selected meanwhile, because its subId no longer matches
        /// _getSubId.
        /// </summary>
        private IEnumerator CoroutineInvoke()
        {
            yield return new WaitForSeconds(1f);
            if (_selectItem != null && _selectItem.prizeInfo != null && _getSubId == _selectItem.prizeInfo.subId)
            {
                _selectItem.SetTween();
            }
            _effect.gameObject.SetActive(false);
            yield return new WaitForSeconds(.5f);
            if (_selectItem != null && _selectItem.prizeInfo != null && _getSubId == _selectItem.prizeInfo.subId)
            {
                _getSubId = 0;
                _selectItem.SetTween();
                ActivityManager.ReqGetActivityAward(_selectItem.prizeInfo.Id, _selectItem.prizeInfo.subId, null,
                                0);
            }
        }

        /// <summary>
        /// Navigates only for prizes with a non-zero tran, the same condition that shows the go
        /// button.
        /// </summary>
        private void OnGoClick(GameObject go)
        {
            if (_selectItem != null && _selectItem.prizeInfo != null && _selectItem.prizeInfo.Definition.tran != 0)
            {
                PanelGoToUtil.GoTo(_selectItem.prizeInfo.Definition.tran, null);
            }
        }

        public override void OnDestory()
        {
            
        }

        /// <summary>
        /// Undoes each subscription made in OnEnable, calls OnDisable on the icon cache, and stops
        /// the time tick and any running claim coroutine.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_goButton).onClick -= OnGoClick;
            UIEventListener.Get(_getAwardButton.gameObject).onClick -= OnGetClick;
            ActivityManager.OnServicePushActivityChange -= OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;

            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
            }
            
            _iconList.OnDisable();
            
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            if (_getCoroutine != null)
            {
                Tick.StopCoroutineInvoke(_getCoroutine);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_goButton).onClick += OnGoClick;
            UIEventListener.Get(_getAwardButton.gameObject).onClick += OnGetClick;
            ActivityManager.OnServicePushActivityChange += OnServicePushActivityChange;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;

            // Removing before adding keeps one click handler per tile even if OnEnable runs twice
            // without OnDisable in between.
            for (int i = 0; i < _itemList.Count; i++)
            {
                UIEventListener.Get(_itemList[i].gameObject).onClick -= OnItemClick;
                UIEventListener.Get(_itemList[i].gameObject).onClick += OnItemClick;
            }
        }

        /// <summary>
        /// Refreshes on any target update, not only for the selected prize.
        /// </summary>
        private void OnTargetUpdate(PilePrizeInfo obj)
        {
            RefreshSubUI();
        }

        private void OnItemClick(GameObject go)
        {
            // The tile is found through the clicked object's HotfixItem. A click on the tile that
            // is already selected changes nothing.
            ActivityTediousPileItem temp = go.GetComponent<HotfixItem>().panel as ActivityTediousPileItem;
            if (temp != null)
            {
                if (_selectItem != temp)
                {
                    if (_selectItem != null)
                    {
                        _selectItem.SetSelect(false);
                    }

                    _selectItem = temp;
                    _selectItem.SetSelect(true);
                    RefreshSubUI();
                }
            }
        }

        private void OnServicePushActivityChange(uint id, bool arg2)
        {
            // Ignores pushes for other activities, unlike the award slots, which refresh on every
            // push.
            if (id == activityInfo.id)
            {
                RefreshSubUI();
            }
        }

        public override void Start()
        {
            
        }
    }
}

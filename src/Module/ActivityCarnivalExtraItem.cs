/*
 * Draws one reward row of a carnival list: a description, a progress bar whose step is clamped to
 * its maximum, a row of award icons, and one of four state widgets. Init reads a definition and a
 * PilePrizeInfo from the extended dictionary under the keys "def" and "superInfo", and RefreshUI
 * draws the row from them. The row redraws when the prize handler reports an update to that same
 * PilePrizeInfo instance, or when an award claim arrives for its id and subId. OnEnable and
 * OnDisable add and remove the click and manager handlers in pairs, so a row reacts only while it
 * is enabled.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ActivityCarnivalExtraItem : IGameHotFixLoopItemInterface
    {
        public override void Awake()
        {
            var trans = gameObject.transform;
            _desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
            _bar = trans.Find("Bar").GetComponent<UIProgressBar>();
            _setpLabel = _bar.transform.Find("SetpLabel").GetComponent<UILabel>();
            _grid = trans.Find("Grid").GetComponent<UIGrid>();
            _getAwardBtn = trans.Find("GetAwardButton").GetComponent<UIWidget>();
            _noLabel = trans.Find("NoLabel").gameObject;
            _goButton = trans.Find("GoButton").gameObject;
            _getedButton = trans.Find("GetedButton").gameObject;
        }

        /// <summary>
        /// Used only for its id, which decides whether the carnival privilege is open in RefreshUI.
        /// </summary>
        private ActivityCarnivalDefinition _def;
        /// <summary>
        /// The progress entry this row shows and claims. It is compared by reference in
        /// OnTargetUpdate and by id and subId in OnGetActivityAwardEvent.
        /// </summary>
        private PilePrizeInfo _superInfo;

        public override void Init(object obj)
        {
            var info = obj as HotfixCurrencyLoopBaseInfo;
            // Both fields are reset first so a reused row never keeps a previous item's data. A
            // missing key or a value of another type leaves the field null.
            _superInfo = null;
            _def = null;
            if (info.hotfixExtendedDict != null)
            {
                if (info.hotfixExtendedDict.TryGetValue("def", out var o))
                {
                    _def = o as ActivityCarnivalDefinition;
                }
                if (info.hotfixExtendedDict.TryGetValue("superInfo", out var m))
                {
                    _superInfo = m as PilePrizeInfo;
                }
            }
        }

        public override void OnDestory()
        {

        }
        public override void OnDisable()
        {
            UIEventListener.Get(_goButton).onClick -= OnGotoClick;
            UIEventListener.Get(_getAwardBtn).onClick -= OnGetClick;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate -= OnTargetUpdate;
            _iconList.OnDisable();
        }
        public override void OnEnable()
        {
            UIEventListener.Get(_goButton).onClick += OnGotoClick;
            UIEventListener.Get(_getAwardBtn).onClick += OnGetClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.activityPilePrizeHandler.OnTargetUpdate += OnTargetUpdate;
        }

        private void OnTargetUpdate(PilePrizeInfo obj)
        {
            // This is a reference comparison, so only an update that carries the same
            // PilePrizeInfo object triggers a redraw. An equal id alone does not.
            if (_superInfo != null && obj == _superInfo)
            {
                RefreshUI();
            }
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
            if (_superInfo != null && _superInfo.Id == id && _superInfo.subId == subId)
            {
                RefreshUI();
            }
        }

        private void OnGotoClick(GameObject go)
        {
            // A tran of 0 means there is no destination, which matches RefreshUI hiding the Go
            // button in that case.
            if (_superInfo.Definition.tran != 0)
            {
                PanelGoToUtil.GoTo(_superInfo.Definition.tran);
            }
        }

        private void OnGetClick(GameObject go)
        {
            // The open-state check comes first, so a closed activity reports that before the
            // claimed or unfinished checks. On success the request is sent and the row redraws
            // later through OnGetActivityAwardEvent.
            if (ActivityManager.GetActivityOpenState(_superInfo.Id) != ActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动不在开启时间"));
                return;
            }
            if (_superInfo != null)
            {
                if (_superInfo.hasGetAward)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取"));
                    return;

                }
                if (!_superInfo.CanGetAward)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("任务尚未完成"));
                    return;
                }
                ActivityManager.ReqGetActivityAward(_superInfo.Id, _superInfo.subId);
            }
        }

        public override void OnItemSelected(bool flag)
        {

        }

        public override void PlayStartTween(float delay, float time)
        {

        }

        /// <summary>
        /// Icons are kept between refreshes and reused, so redrawing does not create new pooled
        /// components each time.
        /// </summary>
        private ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        private void RefreshList(List<AwardInfoDefinition> awardList)
        {
             // Grows the cache only when there are more awards than icons, and hides the rest. For
             // example, 3 awards and 5 cached icons show icons 0–2 and hide 3–4. A null list
             // leaves the icons as they were.
             if (awardList != null)
            {
                int count = 0;
                for (int i = 0; i < awardList.Count; i++)
                {
                    var subInfo = awardList[i];
                    if (count >= _iconList.Count)
                    {
                        var icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                        _iconList.Add(icon);
                    }
                    var item = _iconList[count];
                    item.gameObject.SetActive(true);
                    item.SetSize(80, 80);
                    UIUtil.UpdateIconShow(item, subInfo.id, subInfo.type, subInfo.count, false, item.gameObject);
                    item.SetGetNum(subInfo.count);
                    // Icons are marked selected once the award has been claimed.
                    item.isSelect = _superInfo.hasGetAward;
                    count++;
                }
                var list = _iconList.GetList();
                for (int i = count; i < list.Count; i++)
                {
                    var item = list[i];
                    if (item != null) {
                        item.gameObject.SetActive(false);
                    }
                }
                _grid.Reposition();
            }
        }
        public override void RefreshUI()
        {
            // The privilege is looked up by the carnival definition's id rather than the prize's
            // id.
            var isCarnivalOpen = ActivityManager.activityCarnival.IsOpenPrivilege(_def.id);
            _desLabel.text = _superInfo.Definition.des;
            long step = _superInfo.CurrentStep;
            // Clamping keeps the label and bar from going past full. For example, CurrentStep 12
            // with stepMax 10 gives "10/10" and a bar value of 1.0.
            if (step > _superInfo.Definition.stepMax)
            {
                step = _superInfo.Definition.stepMax;
            }
            _setpLabel.text = step + "/" + _superInfo.Definition.stepMax;
            _bar.value = step / (float)_superInfo.Definition.stepMax;
            // The first matching branch wins: privilege closed shows NoLabel, claimed shows Geted,
            // mail delivery shows only Go when tran is set, and a complete step shows an active
            // claim button. An unfinished step with no tran shows a grayed claim button, and
            // anything else shows Go.
            if (!isCarnivalOpen)
            {
                _noLabel.SetActive(true);
                _getAwardBtn.gameObject.SetActive(false);
                _goButton.SetActive(false);
                _getedButton.SetActive(false);
            }
            else if (_superInfo.hasGetAward)
            {
                _noLabel.SetActive(false);
                _getAwardBtn.gameObject.SetActive(false);
                _goButton.SetActive(false);
                _getedButton.SetActive(true);
            }else if (_superInfo.Definition.isMail)
            {
                _noLabel.SetActive(false);
                _getAwardBtn.gameObject.SetActive(false);
                _goButton.SetActive(_superInfo.Definition.tran != 0);
                _getedButton.SetActive(false);
            }
            else if (_superInfo.IsStepComplete)
            {
                _noLabel.SetActive(false);
                _getAwardBtn.gameObject.SetActive(true);
                _getAwardBtn.SetGray(false);
                _goButton.SetActive(false);
                _getedButton.SetActive(false);
            }
            else if(_superInfo.Definition.tran == 0)
            {
                _noLabel.SetActive(false);
                _getAwardBtn.gameObject.SetActive(true);
                _getAwardBtn.SetGray(true);
                _goButton.SetActive(false);
                _getedButton.SetActive(false);
            }
            else
            {
                _noLabel.SetActive(false);
                _getAwardBtn.gameObject.SetActive(false);
                _goButton.SetActive(true);
                _getedButton.SetActive(false);
            }
            RefreshList(_superInfo.Definition.getList.list);
        }
        private UILabel _desLabel;
        private UIProgressBar _bar;
        private UILabel _setpLabel;
        private UIGrid _grid;
        private GameObject _goButton;

        /// <summary>
        /// Kept as a UIWidget rather than a GameObject so RefreshUI can call SetGray on it.
        /// </summary>
        private UIWidget _getAwardBtn;
        private GameObject _getedButton;
        private GameObject _noLabel;

        public override void Start()
        {
        }
    }
}

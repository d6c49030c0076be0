/*
 * Draws one quest row in the ancient-wars task list: description, progress bar, claim button with
 * red point, completed mark and reward icons. The scroll view calls Init with a row's data and
 * then RefreshUI, which reads the quest from the "info" entry and lays out every part. While
 * enabled, the row redraws when the quest manager reports a completion or update for its own quest
 * id. Clicking the button claims the award if the quest allows it, and otherwise shows a tip.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using Dalnoro.App.Loader;
using Dalnoro.App.Quest;
using Dalnoro.App.Utils;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;

namespace Dalnoro.Module
{
    public class AncientWarsTaskItem : IGameHotFixLoopItemInterface
    {
        UILabel _desLabel;
        UIProgressBar _bar;
        UILabel _proLabel;
        UISprite _getButton;
        GameObject _redPoint;
        GameObject _completeSprite;
        UIGrid _grid;
        private HotfixCurrencyLoopBaseInfo _baseInfo;
        /// <summary>
        /// Taken from the base info in RefreshUI, not in Init. Until then it is null, and the event
        /// handler ignores events.
        /// </summary>
        private QuestInfo _questInfo;
        /// <summary>
        /// Reward icons created under the grid. They are reused across refreshes because rows are
        /// recycled by the scroll view.
        /// </summary>
        List<CommonIcon> _iconList = new List<CommonIcon>();

        public override void Awake()
        {
            Transform t = gameObject.transform;
            _desLabel = t.Find("DesLabel").GetComponent<UILabel>();
            _bar = t.Find("Bar").GetComponent<UIProgressBar>();
            _proLabel = _bar.transform.Find("ProLabel").GetComponent<UILabel>();
            _getButton = t.Find("GetButton").GetComponent<UISprite>();
            _redPoint = _getButton.transform.Find("RedPoint").gameObject;
            _completeSprite = t.Find("CompleteSprite").gameObject;
            _grid = t.Find("Grid").GetComponent<UIGrid>();
        }

        public override void Init(object obj)
        {
            _baseInfo = obj as HotfixCurrencyLoopBaseInfo;
            // The old quest is cleared so a recycled row does not react to events for the quest it
            // showed before.
            _questInfo = null;
            gameObject.name = "AncientWarsTaskItem";
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick -= OnGetClick;
            QuestManager.OnTaskComplete -= QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate -= QuestManager_OnQuestAwardChanged;
            for (int i = 0; i < _iconList.Count; i++)
            {
                // Tip registrations are removed for every pooled icon, including hidden ones.
                TipsManager.UnRegister(_iconList[i].gameObject);
            }
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getButton.gameObject).onClick += OnGetClick;
            QuestManager.OnTaskComplete += QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate += QuestManager_OnQuestAwardChanged;
        }

        private void QuestManager_OnQuestAwardChanged(QuestInfo obj)
        {
            // _questInfo is null between Init and RefreshUI, so an event arriving in that window
            // is ignored.
            if (_questInfo != null && _questInfo.Id == obj.Id)
            {
                RefreshUI();
            }
        }

        private void OnGetClick(GameObject go)
        {
            // Assumes RefreshUI has already set _questInfo. Claiming only sends the request, and
            // the row redraws when the manager raises its events.
            if (_questInfo.CanGetAward)
            {
                QuestManager.GetAward(_questInfo);
                return;
            }
            UIManager.ShowFloatTips(LangDefined.GetText("条件未达成!"));
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
        }

        public override void RefreshUI()
        {
            if (_baseInfo != null)
            {
                if (_baseInfo.hotfixExtendedDict != null)
                {
                    if (_baseInfo.hotfixExtendedDict.TryGetValue("info", out var _info))
                    {
                        _questInfo = _info as QuestInfo;
                    }
                }
            }
            if (_questInfo == null || _questInfo.Definition == null)
            {
                return;
            }
            if (_questInfo.Definition.processType == 100)
            {
                // Guide quests rename the row to "GuideItem", and Init resets the name when the
                // row is reused.
                gameObject.name = "GuideItem";
            }
            if (QuestProcessType.isLessProcess(_questInfo.Definition.processType))
            {
                // For these process types progress is all-or-nothing: a completed step shows
                // stepMax/stepMax and a full bar, otherwise 0/stepMax. With stepMax 5 that gives
                // "5/5" or "0/5".
                uint value = _questInfo.IsStepComplete ? _questInfo.Definition.stepMax : 0;
                _bar.value = value / (float)_questInfo.Definition.stepMax;
                _proLabel.text = value + "/" + _questInfo.Definition.stepMax;
            }
            else
            {
                // Other types show the real step, for example CurrentStep 30 of stepMax 120 gives
                // a bar value of 0.25.
                _bar.value = _questInfo.CurrentStep / (float)_questInfo.Definition.stepMax;
                _proLabel.text = TextUtil.ShowCostNum(_questInfo.CurrentStep) + "/" + TextUtil.ShowCostNum(_questInfo.Definition.stepMax);
            }
            // Both are hidden first so that each of the three branches below starts from the same
            // state.
            _completeSprite.SetActive(false);
            _getButton.gameObject.SetActive(false);
            if (_questInfo.hasGetAward)
            {
                _completeSprite.SetActive(true);
            }
            else if (_questInfo.CanGetAward)
            {
                _getButton.gameObject.SetActive(true);
                _getButton.SetGray(false);
                _redPoint.SetActive(true);
            }
            else
            {
                // An unfinished, unclaimed quest still shows the button, but grayed and without a
                // red point.
                _getButton.SetGray(true);
                _redPoint.SetActive(false);
                _getButton.gameObject.SetActive(true);
            }
            _desLabel.text = _questInfo.Definition.des;
            RefreshIcon();
        }

        private void RefreshIcon()
        {
            AchieveDefinition cfg = _questInfo.Definition;
            // Icons are pooled and reused by position. If a quest has fewer rewards than before,
            // the extra old icons are hidden.
            for (int i = 0; i < cfg.awards.Count; i++)
            {
                var _cfg = cfg.awards[i];
                CommonIcon item = null;
                if (i < _iconList.Count)
                {
                    item = _iconList[i];
                }
                else
                {
                    item = AssetManager.AddUIComponent<CommonIcon>(_grid.gameObject);
                    // Each new icon gets a drag forwarder so that dragging on a reward still
                    // scrolls the list.
                    item.AddComponent<UIDragScrollView>();
                    _iconList.Add(item);
                }
                item.gameObject.SetActive(true);
                item.SetSize(60, 60);
                UIUtil.UpdateIconShow(item, _cfg.id, _cfg.type, _cfg.count, false, item.gameObject, TipsTriggerType.Cliick, (byte)UIItemType.Layer2);
            }
            for (int i = cfg.awards.Count; i < _iconList.Count; i++)
            {
                _iconList[i].gameObject.SetActive(false);
            }
            // The grid is repositioned after icons are shown or hidden so the visible rewards sit
            // with no gaps.
            _grid.Reposition();
        }

        public override void Start()
        {

        }
    }
}

/*
 * Displays one guild quest as a row in a looping list: its description, a progress bar, up to
 * three award icons and one action state. The four states are claimed, claimable, go-to and a
 * greyed award button. Awake finds the child widgets, creates the icons once and caches the host
 * HotfixCurrencyLoopBaseItem, whose extended dictionary supplies the QuestInfo on every read of
 * Info. RefreshUI rebuilds the whole row from that quest, and quest complete or update events
 * re-run it only when the event's quest Id matches this row. The award and go-to buttons share one
 * click handler, which tests the same conditions the display uses to pick its state.
 */
using System;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Cache;
using Dalnoro.App.Quest;
using Dalnoro.App.User;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;
using Dalnoro.Defined;
using Dalnoro.App.Utils;
using Dalnoro.App.Loader;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class GuildTaskItem : IGameHotFixLoopItemInterface
    {
        /// <summary>
        /// Number of icons created in Awake; RefreshIcon loops over the icons rather than the award
        /// list, so awards past the third are not shown.
        /// </summary>
        private const int IconMax = 3;
        private UILabel _Label;
        private ListCache<CommonIcon> _icons = new ListCache<CommonIcon>();

        private UILabel _proTxt;
        private UIProgressBar _proSlider;
        private UIGrid _btnGrid;
        private UISprite _awardBtn;
        private GameObject _gotoBtn;
        private UILabel _addLabel;
        private GameObject _completeSprite;
        private UIGrid _grid;

        private HotfixCurrencyLoopBaseItem item;
        public QuestInfo Info
        {
            get
            {
                // The as-cast yields null when the stored entry is not a QuestInfo, and RefreshUI
                // returns early on that null.
                return item.Info.hotfixExtendedDict["QuestInfo"] as QuestInfo;
            }
        }
        public override void Awake()
        {
            _Label = gameObject.transform.Find("Icon/Label").GetComponent<UILabel>();
            _proSlider = gameObject.transform.Find("Bar").GetComponent<UIProgressBar>();
            _proTxt = _proSlider.transform.Find("ProLabel").GetComponent<UILabel>();
            _btnGrid = gameObject.transform.Find("BtnGrid").GetComponent<UIGrid>();
            _awardBtn = _btnGrid.transform.Find("AwardButton").GetComponent<UISprite>();
            _gotoBtn = _btnGrid.transform.Find("GoToButton").gameObject;
            _addLabel = _btnGrid.transform.Find("AddLabel").GetComponent<UILabel>();
            _completeSprite = gameObject.transform.Find("CompleteSprite").gameObject;
            _grid = gameObject.transform.Find("Grid").GetComponent<UIGrid>();
            // Icons are created here once and reused by every RefreshIcon call, which only toggles
            // and refills them.
            for (int i = 0; i < IconMax; i++)
            {
                CommonIcon icon = GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                _icons.Add(icon);
            }
            // Info reads through this field, so RefreshUI can run only after Awake has set it.
            item = gameObject.GetComponent<HotfixCurrencyLoopBaseItem>();
        }

        public override void Init(object obj)
        {
            RefreshUI();
        }
        public override void RefreshUI()
        {
            // With no quest or no definition the row keeps whatever it last showed.
            if (Info == null || Info.Definition == null)
            {
                return;
            }
            this.gameObject.name = Info.Id.ToString();
            RefreshDes();
            // Grade 0 hides the bar; the branches below switch it on only for other grades.
            if (Info.Definition.grade == 0)
            {
                _proTxt.gameObject.SetActive(false);
                _proSlider.gameObject.SetActive(false);
            }
            else if (QuestProcessType.isLessProcess(Info.Definition.processType))
            {
                _proTxt.gameObject.SetActive(true);
                _proSlider.gameObject.SetActive(true);
                uint curValue = GuildQuestManager.IsStepComplete(Info) ? GuildQuestManager.GetQuestStepMax(Info) : 0;
                _proSlider.value = (float)curValue / GuildQuestManager.GetQuestStepMax(Info);
                _proTxt.text = curValue + "/" + GuildQuestManager.GetQuestStepMax(Info);
            }
            else
            {
                _proTxt.gameObject.SetActive(true);
                _proSlider.gameObject.SetActive(true);
                // The float cast avoids integer division; step 2 of max 5 gives a value of 0.4 and
                // the text "2/5".
                _proSlider.value = GuildQuestManager.GetQuestStep(Info) / (float)GuildQuestManager.GetQuestStepMax(Info);
                _proTxt.text = GuildQuestManager.GetQuestStep(Info) + "/" + GuildQuestManager.GetQuestStepMax(Info);
            }
            // All three state widgets are hidden first so that the chain below turns on exactly
            // one of them.
            _completeSprite.SetActive(false);
            _awardBtn.gameObject.SetActive(false);
            _gotoBtn.SetActive(false);

            if (Info.Definition.liveness != 0)
            {
                _addLabel.gameObject.SetActive(true);
                _addLabel.text = "+" + Info.Definition.liveness;
            }
            else {
                _addLabel.gameObject.SetActive(false);
                _addLabel.text = string.Empty;
            }
            // Checked in priority order: claimed, then claimable, then go-to, then a greyed award
            // button. A claimed quest also hides the liveness label set just above.
            if (Info.hasGetAward)
            {
                _addLabel.gameObject.SetActive(false);
                _completeSprite.SetActive(true);
            }
            else if (GuildQuestManager.CanGetAward(Info))
            {
                _awardBtn.SetGray(false);
                _awardBtn.gameObject.SetActive(true);
            }
            else if(Info.Definition.tranType != 0)
            {
                _gotoBtn.SetActive(true);
            }
            else
            {
                _awardBtn.SetGray(true);
                _awardBtn.gameObject.SetActive(true);
            }
            RefreshIcon();
            // Repositioning after the toggles packs whichever buttons and labels are now visible.
            _btnGrid.Reposition();
        }

        private void RefreshDes()
        {
            _Label.text = Info.Definition.des;
        }



        /// <summary>
        /// Fills each pooled icon with award i when it exists and hides the rest. A per-level bonus
        /// scales the count; base count 100 with levelNum 5 at level 20 gives 100 + 5 × 20 = 200.
        /// </summary>
        private void RefreshIcon()
        {
            bool needRegister = false;
            AchieveDefinition def = Info.Definition;
            for (int i = 0; i < _icons.Count; i++)
            {
                if (i < def.awards.Count)
                {
                    // The drag component is added only once per icon, so dragging from an icon
                    // still scrolls the list.
                    if (_icons[i].gameObject.GetComponent<UIDragScrollView>() == null)
                    {
                        _icons[i].AddComponent<UIDragScrollView>();
                    }
                    _icons[i].gameObject.SetActive(true);

                    AwardInfoDefinition ad = def.awards[i];
                    long count = ad.count;
                    // levelNum may be null or shorter than the awards list; those awards keep
                    // their base count.
                    if (def.levelNum != null && def.levelNum.Count > i && def.levelNum[i] > 0)
                    {
                        count += (long)(def.levelNum[i] * UserManager.level);
                        needRegister = true;
                    }
                    UIUtil.UpdateIconShow(_icons[i], ad.id, ad.type, count, false, _icons[i].gameObject, TipsTriggerType.Press, (byte)2);
                    _icons[i].SetSize(90, 90, false);
                }
                else
                {
                    _icons[i].gameObject.SetActive(false);
                }
            }
            _grid.Reposition();

            // The handler is removed first so repeated refreshes never stack it. It is re-added
            // only when some shown award depends on player level, which makes a level-up recompute
            // the counts.
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;
            if (needRegister)
            {
                UserManager.OnLevelUpgrade += OnLevelUpgrade;
            }
        }

        public override void OnEnable()
        {
            // The go-to button shares the award handler; OnAwardBtnClick decides what the click
            // does.
            UIEventListener.Get(_awardBtn.gameObject).onClick += OnAwardBtnClick;
            UIEventListener.Get(_gotoBtn).onClick += OnAwardBtnClick;
            QuestManager.OnTaskComplete += QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate += QuestManager_OnQuestAwardChanged;
        }

        public override void OnDisable()
        {
            UIEventListener.Get(_awardBtn.gameObject).onClick -= OnAwardBtnClick;
            UIEventListener.Get(_gotoBtn).onClick -= OnAwardBtnClick;
            QuestManager.OnTaskComplete -= QuestManager_OnQuestAwardChanged;
            QuestManager.OnTaskUpdate -= QuestManager_OnQuestAwardChanged;
            // Also drops the level-up hook that RefreshIcon may have added.
            UserManager.OnLevelUpgrade -= OnLevelUpgrade;

            _icons.OnDisable();
        }
        #region 自定义注册事件处理

        private void OnLevelUpgrade(uint arg1, uint arg2)
        {
            RefreshIcon();
        }
        #endregion


        /// <summary>
        /// Events arrive for every quest, so only a matching Id triggers a redraw of this row.
        /// </summary>
        private void QuestManager_OnQuestAwardChanged(QuestInfo obj)
        {
            if (Info.Id == obj.Id)
                RefreshUI();
        }
        /// <summary>
        /// Mirrors the RefreshUI order: a claimable quest sends the award request, a quest with a
        /// transfer type opens the target panel, and any other case shows a floating hint.
        /// </summary>
        private void OnAwardBtnClick(GameObject go)
        {
            if (GuildQuestManager.CanGetAward(Info))
            {
                GuildQuestManager.ReqGetGuildQuestAward(Info);
            }
            else if (Info.Definition.tranType != 0)
            {
                PanelGoToUtil.GoTo(Info.Definition.tranType);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("条件未达成!"));
            }
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnItemSelected(bool flag)
        {
        }

        public override void PlayStartTween(float delay, float time)
        {
            
        }
    }
}

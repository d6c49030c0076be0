/*
 * Shows the result of a gear fight and lets the player save the score, share the run, or leave.
 * Awake caches the widgets once, and Init fills them from GearFightManager and GearManager
 * depending on whether the fight was won. OnEnable and OnDisable attach and detach the click
 * handlers and manager events. SaveScore uses the _isSave flag to limit score requests to one per
 * Init. Sharing may first request deletion of the oldest shared entry, and OnDeleteShared sends
 * the save once the manager reports the delete.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.Gear;
using Dalnoro.Defined;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.Mount;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// 的结果
    /// </summary>
    public class GearResultPanel : IGameHotFixPanelInterface 
    {
        private UILabel _scoreLabel;
        private GameObject _better;
        private ToggleButton _toggle;
        private UIGrid _grid;
        private UIGrid _btnGrid;
        private GameObject _outButton;
        private GameObject _saveButton;
        private GameObject _sharedButton;
        private GameObject _sharedRedPoint;
        private ToggleButton _automaticButton;
        /// <summary>
        /// _labelList and _nameList are parallel lists: entry i of _nameList is the "Label" child
        /// of entry i of _labelList, so Init writes a row's value and name at the same index.
        /// </summary>
        private List<UILabel> _labelList = new List<UILabel>();
        private List<UILabel> _nameList = new List<UILabel>();

        /// <summary>
        /// Reset to false in each Init; once SaveScore sets it, later SaveScore calls during the
        /// same showing send nothing.
        /// </summary>
        private bool _isSave;

        public override void Awake()
        {
            { //结果
                _scoreLabel = transform.Find("ScoreLabel").GetComponent<UILabel>();
                _better = _scoreLabel.transform.Find("Better").gameObject;

                _toggle = transform.Find("Result").GetComponent<ToggleButton>();

                _grid = transform.Find("Grid").GetComponent<UIGrid>();
                // Every Grid child must carry a UILabel and a child named Label; the number of
                // children caps how many score rows Init can show.
                for (var i = 0; i < _grid.transform.childCount; i++)
                {
                    var go = _grid.transform.GetChild(i).GetComponent<UILabel>();
                    _labelList.Add(go);
                    go = go.transform.Find("Label").GetComponent<UILabel>();
                    _nameList.Add(go);
                }
            }


            { //按钮
                _btnGrid = transform.Find("BtnGrid").GetComponent<UIGrid>();
                _outButton = _btnGrid.transform.Find("OutButton").gameObject;
                _saveButton = _btnGrid.transform.Find("SaveButton").gameObject;
                _sharedButton = _btnGrid.transform.Find("SharedButton").gameObject;
                _sharedRedPoint = _sharedButton.transform.Find("RedPoint").gameObject;

                _automaticButton = transform.Find("AutomaticButton").GetComponent<ToggleButton>();
            }
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Cleared first so a panel reused for a new result can save again.
            _isSave = false;

            // Restores the auto-save choice from player prefs before the score check below reads
            // it.
            _automaticButton.selected = HotfixPlayerPrefsUtil.GetGearAutomaticSave();

            if (GearFightManager.isWin)
            {
                // The player's shared list is requested only when it is not cached yet;
                // OnSharedClick later reads the same dictionary.
                if (!GearManager.sharedDict.TryGetValue(UserManager.roleId, out GearSharedInfo info))
                {
                    GearManager.ReqGetShared();
                }

                _toggle.selected = true;
                _saveButton.SetActive(true);
                _sharedButton.SetActive(true);
                _sharedRedPoint.SetActive(!GearManager.isShared);
                _grid.gameObject.SetActive(true);
                _scoreLabel.gameObject.SetActive(true);
                _scoreLabel.text = GearFightManager.score.ToString();
                // Only a score strictly above the stored maximum counts as better, and with
                // auto-save on it is saved at once: 1200 over a max of 1000 sends the save, 1000
                // over 1000 does not.
                if (GearFightManager.score > GearManager.maxScore)
                {
                    if (_automaticButton.selected)
                    {
                        SaveScore();
                    }
                    _better.SetActive(true);
                }
                else
                {
                    _better.SetActive(false);
                }

                // Repositioned after the save and share buttons are toggled, so the grid lays out
                // only the active buttons.
                _btnGrid.Reposition();

                var index = 0;
                // Rows are filled in ScoreName order; entries beyond the number of labels are
                // skipped.
                foreach (var pair in GearManager.ScoreName)
                {
                    if (index < _labelList.Count)
                    {
                        _labelList[index].gameObject.SetActive(true);
                        _labelList[index].text = GearFightManager.GetScoreByType(pair.Key).ToString();
                        _nameList[index].text = pair.Value;

                        index++;
                    }
                }

                var def = GearDefined.GetInstance().GetDifficultDef(GearFightManager.difficultyId);
                // The difficulty bonus takes the next free row, if one is left and a definition
                // exists; scoreAdd is a fraction, so 0.15 shows as 15% and 0.125 as 12.5%.
                if (index < _labelList.Count && def != null)
                {
                    _labelList[index].gameObject.SetActive(true);
                    _labelList[index].text = string.Format("{0}%", (def.scoreAdd * 100).ToString("0.##"));
                    _nameList[index].text = LangDefined.GetText("难度加成");

                    index++;
                }

                // Hides rows left over from an earlier result that had more entries.
                for (var i = index; i < _labelList.Count; i++)
                {
                    _labelList[i].gameObject.SetActive(false);
                }
            }
            else
            {
                // On a loss only the out button stays active in the button grid.
                _grid.gameObject.SetActive(false);
                _saveButton.SetActive(false);
                _sharedButton.SetActive(false);
                _scoreLabel.gameObject.SetActive(false);

                _btnGrid.Reposition();
                _toggle.selected = false;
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
            // OnDeleteShared is also removed here, in case a delete request is still pending when
            // the panel hides.
            UIEventListener.Get(_outButton).onClick -= OnOutClick;
            UIEventListener.Get(_saveButton).onClick -= OnSaveClick;
            UIEventListener.Get(_automaticButton.gameObject).onClick -= OnAutomaticClick;
            UIEventListener.Get(_sharedButton).onClick -= OnSharedClick;
            GearManager.OnSaveShared -= OnSaveShared;
            GearManager.OnDeleteShared -= OnDeleteShared;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_outButton).onClick += OnOutClick;
            UIEventListener.Get(_saveButton).onClick += OnSaveClick;
            UIEventListener.Get(_automaticButton.gameObject).onClick += OnAutomaticClick;
            UIEventListener.Get(_sharedButton).onClick += OnSharedClick;
            GearManager.OnSaveShared += OnSaveShared;
        }

        /// <summary>
        /// Refreshes the share red point after the manager reports a save; on a loss the share
        /// button is hidden, so the point is left alone.
        /// </summary>
        private void OnSaveShared()
        {
            if (GearFightManager.isWin)
            {
                _sharedRedPoint.SetActive(!GearManager.isShared);
            }
        }

        /// <summary>
        /// Checks run in order: the player must be in a room, the current share must not already
        /// exist, and then the per-role share limit is checked.
        /// </summary>
        private void OnSharedClick(GameObject go)
        {
            if (GearManager.roomInfo == null)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("未加入房间,无法操作"));
                return;
            }

            if (GearManager.IsHaveShared())
            {
                UIManager.ShowFloatTips(LangDefined.GetText("攻略已存在"));
                return;
            }


            // At MaxShared entries, a slot is freed by deleting info.list[0] first; the save
            // itself is sent from OnDeleteShared.
            if (GearManager.sharedDict.TryGetValue(UserManager.roleId, out GearSharedInfo info) && info.list.Count >= GearManager.MaxShared)
            {
                var isNow = false;
                var def = GearManager.GetNowLevelDef();
                if (def != null)
                {
                    // Counts the shared entries for the current level; the player is asked to
                    // confirm before the delete only when these entries alone reach the limit.
                    var count = info.list.FindAll((p) =>
                    {
                        return p.id == def.id;
                    }).Count;

                    if (count >= GearManager.MaxShared)
                    {
                        isNow = true;
                    }
                }

                if (isNow)
                {
                    UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("已存在2条攻略,再次分享将删除最早的1条攻略"), (obj) =>
                    {
                        // Removing the handler before adding it keeps at most one subscription,
                        // even if the button is clicked several times.
                        GearManager.OnDeleteShared -= OnDeleteShared;
                        GearManager.OnDeleteShared += OnDeleteShared;
                        GearManager.ReqDeleteShared(info.list[0].index);
                    });
                }
                else
                {
                    GearManager.OnDeleteShared -= OnDeleteShared;
                    GearManager.OnDeleteShared += OnDeleteShared;
                    GearManager.ReqDeleteShared(info.list[0].index);
                }

                return;
            }

            // Below the limit, the share is saved directly.
            GearManager.ReqSaveShared(GearFightManager.allRound, GearFightManager.score);
        }

        /// <summary>
        /// Runs once per delete: it unsubscribes itself, then saves the share the delete made room
        /// for, if the fight was won.
        /// </summary>
        private void OnDeleteShared()
        {
            GearManager.OnDeleteShared -= OnDeleteShared;
            if (GearFightManager.isWin)
            {
                GearManager.ReqSaveShared(GearFightManager.allRound, GearFightManager.score);
            }
        }

        private void OnAutomaticClick(GameObject go)
        {
            // Flips the toggle by hand; turning it on after a better score saves at once, and
            // SaveScore's flag blocks a second request.
            _automaticButton.selected = !_automaticButton.selected;
            if (GearFightManager.score > GearManager.maxScore && _automaticButton.selected)
            {
                SaveScore();
            }

            // Stored so the next Init starts with the same choice.
            HotfixPlayerPrefsUtil.SetGearAutomaticSave(_automaticButton.selected);
        }

        /// <summary>
        /// Saves (at most once) and closes the panel in one step.
        /// </summary>
        private void OnSaveClick(GameObject go)
        {
            SaveScore();
            UIManager.HideModule(HotfixUIModuleName.GearResultPanel, true);
        }

        private void SaveScore()
        {
            // A request is sent only on the first call after Init, and only for a win; the flag is
            // set even on a loss, so later calls are blocked as well.
            if (!_isSave && GearFightManager.isWin)
            {
                GearManager.ReqSaveScore(GearFightManager.score);
            }

            _isSave = true;
        }

        private void OnOutClick(GameObject go)
        {
            UIManager.HideModule(HotfixUIModuleName.GearResultPanel, true);
        }

        public override void Start()
        {
        }
    }
}

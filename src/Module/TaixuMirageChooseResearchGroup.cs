/*
 * Shows a build level's research seats and its remaining skill points, and tracks which seat is
 * chosen. Init reads the seat count and point total from the level definition's param1 and param2,
 * and can preview the gain from an upgrade. It then rebuilds the seats through ShowSeat, fills
 * each seat's talent through ShowCurTalent and picks a default seat. Seat clicks go to
 * OnClickChooseSeat, which stores the choice both locally and in TaixuMirageManager. While the
 * group is enabled, a master level-up recomputes the point label from the definition kept by Init,
 * so Init must run before any level-up arrives.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Dalnoro;
using Dalnoro.App;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Utils;
using Dalnoro.UI;

namespace Dalnoro.Module
{
    public class TaixuMirageChooseResearchGroup : IGameHotFixItemInterface
    {
        UILabel _seatNumLabel;
        UILabel _seatNumLabelEx;
        UILabel _pointLabel;
        UILabel _pointLabelEx;
        UIGrid _seatGrid;
        UIScrollView _seatSv;

        public GameObject SeatPrefab;

        /// <summary>
        /// Seat wrappers in grid order; index i matches entry i of the master enable list in
        /// ShowCurTalent and the seat index given to the manager.
        /// </summary>
        List<TaixuMirageResarchSeat> _taixuMirageResarchItems = new List<TaixuMirageResarchSeat>();

        /// <summary>
        /// 当前选择的卡槽
        /// </summary>
        public int _curSelect;

        /// <summary>
        /// Level definition from the last Init; the level-up callback rereads its param2 to
        /// recompute free points.
        /// </summary>
        TaixuMirageBuildLvDefinition _leveldef;

        public override void Awake()
        {
            _seatNumLabel = base.transform.Find("seatlabel").GetComponent<UILabel>();
            _seatNumLabelEx = _seatNumLabel.transform.Find("AddLabel").GetComponent<UILabel>();
            _pointLabel = base.transform.Find("pointlabel").GetComponent<UILabel>();
            _pointLabelEx = _pointLabel.transform.Find("AddLabel").GetComponent<UILabel>();
            _seatGrid = base.transform.Find("Scroll View/Seats").GetComponent<UIGrid>();
            _seatSv = base.transform.Find("Scroll View").GetComponent<UIScrollView>();
        }

        public void Init(TaixuMirageBuildInfo info, TaixuMirageBuildDefinition def, TaixuMirageBuildLvDefinition leveldef, int upgradelevel = 0, bool needResetChoose = true)
        {
            _leveldef = leveldef;
            // Target level is the current level plus upgradelevel; with upgradelevel 0 the preview
            // branch below is skipped regardless.
            var nextlevelDef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(def.id, info.level + (uint)upgradelevel);
            _seatNumLabel.text = leveldef.param1;
            // Free points are the level total in param2 minus points already spent, e.g. param2
            // "10" with 4 spent shows 6.
            _pointLabel.text = (uint.Parse(leveldef.param2) - TaixuMirageManager.useSkillPoint).ToString();
            if (upgradelevel != 0 && nextlevelDef != null)
            {
                // Deltas between the target and current level, e.g. param1 "3" rising to "5" shows
                // "+2" seats; a zero delta hides its label.
                var lv = nextlevelDef.param1.ToUInt32() - leveldef.param1.ToUInt32();
                var pointlv = nextlevelDef.param2.ToUInt32() - leveldef.param2.ToUInt32();
                _pointLabelEx.gameObject.SetActive(pointlv != 0);
                _pointLabelEx.text = "+" + pointlv;
                _seatNumLabelEx.gameObject.SetActive(lv != 0);
                _seatNumLabelEx.text = "+" + lv;
            }
            else
            {
                _pointLabelEx.gameObject.SetActive(false);
                _seatNumLabelEx.gameObject.SetActive(false);
            }
            var seatnum = int.Parse(leveldef.param1);
            ShowSeat(seatnum);
            ShowCurTalent();

            // Default choice is the first seat in the list with talent id 0, hidden seats
            // included; the early return keeps the fallback from overriding it. If every seat
            // holds a talent, the previous _curSelect index is chosen again.
            if (needResetChoose)
            {
                for (int i = 0; i < _taixuMirageResarchItems.Count; i++)
                {
                    Debug.Log(i);
                    if (_taixuMirageResarchItems[i]._talentId == 0)
                    {
                        OnClickChooseSeat(_taixuMirageResarchItems[i].transform.gameObject);
                        return;
                    }
                }

                if (seatnum > 0)
                    OnClickChooseSeat(_taixuMirageResarchItems[_curSelect].transform.gameObject);
            }
        }

        /// <summary>
        /// Seat objects are reused and only hidden, never destroyed, so the list only grows; extra
        /// seats beyond seatCount stay inactive.
        /// </summary>
        void ShowSeat(int seatCount)
        {
            foreach(var item in _taixuMirageResarchItems)
            {
                item.transform.gameObject.SetActive(false);
            }
            for (int i = 0; i < seatCount; i++)
            {
                if (i < _taixuMirageResarchItems.Count)
                {
                    _taixuMirageResarchItems[i].transform.gameObject.SetActive(true);
                }
                else
                {
                    var seatGo = GameObject.Instantiate(SeatPrefab, _seatGrid.transform);

                    TaixuMirageResarchSeat item = new TaixuMirageResarchSeat();
                    item.Init(seatGo.transform);
                    _taixuMirageResarchItems.Add(item);

                    UIEventListener.Get(seatGo).onClick += OnClickChooseSeat;
                }
            }
            _seatGrid.Reposition();
            _seatSv.ResetPosition();
        }


        /// <summary>
        /// 更新卡槽中当前已经研究的天赋
        /// </summary>
        public void ShowCurTalent()
        {
            for (int i = 0; i < _taixuMirageResarchItems.Count; i++)
            {
                // Seats past the end of the master enable list, or with a null entry, are shown
                // empty with talent id 0.
                if(TaixuMirageManager.GetMasterEnableList().Count > i)
                {
                    uint curTalent = 0;
                    if (TaixuMirageManager.GetMasterEnableList()[i] != null)
                    {
                        curTalent = TaixuMirageManager.GetMasterEnableList()[i].id;
                    }
                    _taixuMirageResarchItems[i].Show(curTalent);
                }
                else
                {
                    _taixuMirageResarchItems[i].Show(0);
                }
            }
        }

        public override void OnDisable()
        {
            // Unhooks what OnEnable hooked, so a disabled group ignores level-ups and seat clicks.
            TaixuMirageManager.OnMasterLevelUp -= OnMasterUpgradLevelCallback;
            foreach(var item in _taixuMirageResarchItems)
            {
                UIEventListener.Get(item.transform.gameObject).onClick -= OnClickChooseSeat;
            }
        }
        public override void OnEnable()
        {
            TaixuMirageManager.OnMasterLevelUp += OnMasterUpgradLevelCallback;
            foreach (var item in _taixuMirageResarchItems)
            {
                // Removing before adding keeps a seat from getting a second handler when ShowSeat
                // already added one at creation.
                UIEventListener.Get(item.transform.gameObject).onClick -= OnClickChooseSeat;
                UIEventListener.Get(item.transform.gameObject).onClick += OnClickChooseSeat;
            }
        }
        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// The matching seat becomes _curSelect and the manager's curChooseMasterSeatIndex and is
        /// highlighted; all others are cleared. An object that matches no seat clears every
        /// highlight but leaves the index as it was.
        /// </summary>
        public void OnClickChooseSeat(GameObject btn)
        {
            for (int i = 0; i < _taixuMirageResarchItems.Count; i++)
            {
                if (_taixuMirageResarchItems[i].transform.gameObject == btn)
                {
                    _curSelect = i;
                    TaixuMirageManager.curChooseMasterSeatIndex = (uint)i;
                    _taixuMirageResarchItems[i].SetSelect(true);
                }
                else
                {
                    _taixuMirageResarchItems[i].SetSelect(false);
                }
            }

        }
    /// <summary>
    /// Ignores the level argument and recomputes free points from the stored _leveldef; the seat
    /// label and its delta are not refreshed here.
    /// </summary>
    void OnMasterUpgradLevelCallback(uint level)
    {
        _pointLabel.text = (uint.Parse(_leveldef.param2) - TaixuMirageManager.useSkillPoint).ToString();
    }

    void OnMasterEnabelChange(uint id)
    {
        ShowCurTalent();
    }
}
}

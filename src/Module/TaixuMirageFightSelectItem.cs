/*
 * One tab in the fight selection list. Init(id) loads that fight's definition and lists the
 * weekdays from its weekUp array in the time label. It turns on the Up marker when today's server
 * date falls on one of those days, and marks the tab selected when the manager's duplicateType
 * equals this id. A click opens the fight panel for this id when duplicateType is 0 or equals the
 * id; otherwise it shows a tip naming both the current fight and the clicked one.
 */
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Hotfix;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.Scene;
using Dalnoro.App.TimeDate;
using XLua;
using System;
using System.Text;

namespace Dalnoro.Module
{
    public class TaixuMirageFightSelectItem : IGameHotFixItemInterface
    {
        private UILabel _desLabel;
        private UILabel _timeLabel;

        private int _id = 0;
        private TaixuMirageFightDefinition _fightDef;
        private GameObject _up;
        private GameObject _select;
        public override void Awake()
        {
            
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _up = transform.Find("Up").gameObject;
            _select = transform.Find("Select").gameObject;
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(this.gameObject).onClick -= OnItemClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(this.gameObject).onClick += OnItemClick;
        }

        private void OnItemClick(GameObject go)
        {
            // Clicks that arrive before Init, or for an id with no definition, do nothing.
            if (_fightDef == null)
            {
                return;
            }
            if (TaixuMirageManager.duplicateType == 0)
            {
                UIManager.ShowModule(HotfixUIModuleName.TaixuMirageFightPanel, _id);
            }
            else
            {
                if (TaixuMirageManager.duplicateType == _id)
                {
                    UIManager.ShowModule(HotfixUIModuleName.TaixuMirageFightPanel, _id);
                    return;
                }

                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您当前正在{0},无法进入{1}"), TaixuMirageManager.GetFightName(TaixuMirageManager.duplicateType), _fightDef.name), 1f);
            }
        }

        public override void Start()
        {
        }

        public void Init(int id)
        {
            _id = id;
            _fightDef = TaixuMirageFightDefined.GetInstance().GetFightDef(_id);
            
            
            var curWeekDay = (int)TimeManager.GetServerLocalDateTime().DayOfWeek;
            bool up = false;
            StringBuilder sb = new StringBuilder();
            if(_fightDef.weekUp != null)
            {
                for (int i = 0; i < _fightDef.weekUp.Length; ++i)
                {
                    int v = _fightDef.weekUp[i];
                    // DayOfWeek counts Sunday as 0, so a 7 is mapped to 0 before comparing; e.g.
                    // weekUp {1,7} on a Sunday sets up and lists two days.
                    if (v == 7)
                    {
                        v = 0;
                    }
                    if (curWeekDay == v)
                    {
                        up = true;
                    }
                    sb.Append(TimeUtil.GetDayOfWeekName(v));
                    if (i != _fightDef.weekUp.Length - 1)
                    {
                        sb.Append(",");
                    }
                }
            }
            // The " Up" suffix is appended even when weekUp is null, leaving that text alone in
            // the label.
            sb.Append(" Up");
            _timeLabel.text = sb.ToString();
            _up.SetActive(up);
            _select.SetActive(TaixuMirageManager.duplicateType == _id);

        }
    }
}

/*
 * Shows the sign-up view: the sign award icons, a countdown to the definition's fight start time,
 * the required fight power, and a small map of the current definition's map. Init loads the
 * current definition, fills the labels and map, starts a once-per-second countdown through Tick,
 * then draws the button state and icons. OnEnable and OnDisable pair up the click handlers and the
 * OtherWorldManager.OnSignUp subscription; when that event fires, the view is redrawn so the sign
 * button gives way to the signed marker. Sign-up requests leave only after a time check and a
 * fight power check.
 */
using Qingame;
using System.Collections.Generic;
using System;
using UnityEngine;
using Dalnoro.App.OtherWorld;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Defined;
using Dalnoro.Mount;
using Dalnoro.Util;
using Dalnoro.Hotfix;
using Dalnoro.App.Cache;
using Qingame.Utils;
using Dalnoro.App.Fight;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.TimeDate;
using Dalnoro.Enums;
using System.Reflection;
using Dalnoro.App.Mail;
using Dalnoro.App.Effect;
using Dalnoro.App.Quest;
using Dalnoro.App.Rank;
using Dalnoro.App.Activity;
using Qingame.Sproto;
using System.Linq;
using Dalnoro.Module;
using Dalnoro.App.Chat;

namespace Dalnoro.Module
{
    public class OtherWorldSignPanel : IGameHotFixPanelInterface
    {
        GameObject _helpButton;
        UILabel _timeLabel;
        UILabel _fightLabel;
        GameObject _signButton;
        GameObject _signed;
        UIGrid _grid;
        /// <summary>
        /// Sign award icons, reused by index across redraws and taken from the shared pool only
        /// when the award list grows.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>(null);
        OtherWorldDefinition _def;
        OtherWorldMap _smallMap;
        public override void Awake()
        {
            var panelTransform = transform.Find("Sign");
            _timeLabel = panelTransform.Find("TimeLabel").GetComponent<UILabel>();
            _signButton = panelTransform.Find("SignButton").gameObject;
            _signed = panelTransform.Find("Signed").gameObject;
            _grid = panelTransform.Find("Grid").GetComponent<UIGrid>();
            _smallMap = new OtherWorldMap(transform.Find("SmallMapGroup"), 132, 110, 100, -100,true);
            _helpButton = transform.Find("HelpButton").gameObject;
            _fightLabel = panelTransform.Find("FightLabel").GetComponent<UILabel>();
        }
        /// <summary>
        /// Init reads the current definition each time it runs, so reopening the panel picks up
        /// whatever OtherWorldManager reports at that moment.
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            _def = OtherWorldManager.GetNowDef();
            // With no current definition, Init returns before the labels, the map, the countdown
            // or the icons are touched.
            if (_def == null)
            {
                return;
            }
            // Refreshes the strongest formation fight value when the OtherWorld formation power is
            // at or below 101% of the open limit. Example: with a limit of 10000, power of 10100
            // or less triggers the refresh, and 10101 does not.
            if(FightManager.formationHandler.GetFightPower(FormationType.OtherWorld) <= HotProjectDefined.otherWorldIdOpenLimit*1.01)
            {
                HotFormationHandler.UpdateStrongestFormationFight();
            }
            _fightLabel.text = HotProjectDefined.otherWorldIdOpenLimit.ToString();
            OtherWorldMapDefinition mapDef = OtherWorldDefined.GetInstance().GetMapById(_def.mapId);
            _smallMap.Init(mapDef, 0);
            // Runs once immediately so the label shows a value before the first tick. The remove
            // before the add keeps a single registration when Init runs again without an OnDisable
            // in between.
            SecondsInvoke();
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            RefreshUI();
        }
        /// <summary>
        /// Shows exactly one of the sign button and the signed marker, following
        /// OtherWorldManager.isSign. It then redraws one icon per sign award and hides the rest.
        /// </summary>
        void RefreshUI()
        {
            _signButton.SetActive(!OtherWorldManager.isSign);
            _signed.SetActive(OtherWorldManager.isSign);
            for (int i = 0; i < _def.signAward.list.Count; i++)
            {
                AwardInfoDefinition aDef = _def.signAward.list[i];
                CommonIcon icon;
                // Only indexes past the end of the cache take a new pooled icon; earlier ones are
                // reused. After this branch, index i always exists in the cache.
                if (i>= _iconList.Count)
                {
                    CommonIcon item = Dalnoro.App.Cache.GameObjectPoolManager.iconCache.AddComponent(_grid.gameObject);
                    _iconList.Add(item);
                }
                icon = _iconList[i];
                icon.gameObject.SetActive(true);
                icon.SetSize(90, 90);
                UIUtil.UpdateIconShow(icon, aDef.id, aDef.type, aDef.count, false, icon.gameObject);
                // Every award icon is marked selected once the player is signed up, and unmarked
                // otherwise.
                icon.isSelect = OtherWorldManager.isSign;
            }
            List<CommonIcon> icons = _iconList.GetList();
            // Hides cached icons beyond the current award count, for example icons 3 and 4 when
            // only 3 awards remain from an earlier 5.
            for (int i = _def.signAward.list.Count; i < icons.Count; i++)
            {
                CommonIcon item = icons[i];
                if (item != null)
                {
                    item.gameObject.SetActive(false);
                }
            }
            _grid.Reposition();
        }
        void SecondsInvoke()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            // Whole seconds from the server's local time to the fight start; the cast drops the
            // fraction and the value is negative once the start has passed.
            long offSet = (long)(_def.fightStartTime - now).TotalSeconds;
            // A full day or more shows days plus the remainder. Example: 90061 seconds gives day 1
            // and a remainder of 3661, which is formatted as a uint time.
            if (offSet >= 86400L)
            {
                long day = offSet / 86400L;
                long hour = offSet % 86400L;
                _timeLabel.text = string.Format(LangDefined.GetText("{0}天{1}"), day, ((uint)hour).Format());
            }
            else
            {
                // Less than a day shows only the formatted time, and a start time already passed
                // clamps to 0 instead of going negative.
                if (offSet < 0)
                {
                    offSet = 0;
                }
                _timeLabel.text = ((uint)offSet).Format();
            }
        }
        public override void OnClose(GameObject button = null)
        {

        }
        public override void OnDestory()
        {
            // Stops the countdown here too, so a panel destroyed without being disabled does not
            // keep a tick registered.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
        }

        /// <summary>
        /// Undoes everything OnEnable added and stops the countdown that Init started, so a hidden
        /// panel neither ticks nor reacts to sign-up events.
        /// </summary>
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            _iconList.OnDisable();
            UIEventListener.Get(_signButton).onClick -= OnSignClick;
            UIEventListener.Get(_helpButton).onClick -= OnHelpClick;
            OtherWorldManager.OnSignUp -= OnSignUp;
        }

        /// <summary>
        /// Handlers attach on enable and detach on disable, so each stays registered once while the
        /// panel is visible.
        /// </summary>
        public override void OnEnable()
        {
            UIEventListener.Get(_signButton).onClick += OnSignClick;
            UIEventListener.Get(_helpButton).onClick += OnHelpClick;
            OtherWorldManager.OnSignUp += OnSignUp;
        }
        void OnHelpClick(GameObject go)
        {
            TextDefinition tDef = TextDefined.GetInstance().GetDefinition("OtherWorld");
            UIManager.ShowModule("DesPanel", tDef);
        }
        /// <summary>
        /// Raised by OtherWorldManager; redrawing swaps the button for the signed marker and marks
        /// the icons selected.
        /// </summary>
        void OnSignUp()
        {
            RefreshUI();
        }
        void OnSignClick(GameObject go)
        {
            // Only an unsigned player gets through. The time check comes first: at or after the
            // fight start, the tips say sign-up has ended. Next, power below 99.9% of the limit is
            // rejected; with a limit of 10000, 9990 passes and 9989 is refused. Only then is the
            // request sent.
            if(!OtherWorldManager.isSign)
            {
                if (TimeManager.GetServerLocalDateTime() >= _def.fightStartTime)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("报名时间已结束"));
                }
                else if(FightManager.formationHandler.GetFightPower(FormationType.OtherWorld) < HotProjectDefined.otherWorldIdOpenLimit*0.999)
                {
                    UIManager.ShowFloatTips(LangDefined.GetText("战力不足无法报名"));
                }
                else
                {
                    OtherWorldManager.ReqSignUp();
                }
            }

        }


        public override void Start()
        {
        }

    }
}

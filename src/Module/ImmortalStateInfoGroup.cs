/*
 * Shows one formation type's label, whether the daily fight window is open, and how many fights
 * remain today. It also opens formation setup for that type. Refresh records the type and whether
 * the player joined it, and RefreshTime uses both each second while enabled. Type 1 opens a single
 * formation setting for way 110. Any other type opens a three-formation panel that saves ways 111,
 * 112 and 113 together.
 */
using Qingame.Utils;
using System;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Award;
using Dalnoro.App.Fight;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    public class ImmortalStateInfoGroup : IGameHotFixItemInterface
    {
        UILabel _typeLabel;
        UILabel _stateLabel;
        UILabel _timeLabel;
        UILabel _fightTimeLabel;
        GameObject _stateFormatBtn;
        void GenAwake()
        {
            _typeLabel = this.transform.Find("_typeLabel").GetComponent<UILabel>();
            _stateLabel = this.transform.Find("_stateLabel").GetComponent<UILabel>();
            _timeLabel = this.transform.Find("_timeLabel").GetComponent<UILabel>();
            _fightTimeLabel = this.transform.Find("_fightTimeLabel").GetComponent<UILabel>();
            _stateFormatBtn = this.transform.Find("_stateFormatBtn").gameObject;
        }

        public override void Awake()
        {
            GenAwake();
        }

        /// <summary>
        /// Must run before RefreshTime's first per-second tick can show the right controls, since
        /// it sets _type and isJoin. isJoin is true only when the player's joinState equals this
        /// type.
        /// </summary>
        public void Refresh(int type)
        {
            _type = type;
            isJoin = ImmortalArrayManager.data.joinState == type;
            if (type == 1)
            {
                _typeLabel.text = LangDefined.GetText("普通阵法");
            }
            else
            {
                _typeLabel.text = LangDefined.GetText("上级阵法");
            }

            TimeManager.GetServerLocalDateTime();

            RefreshTime();

            bool isLimit;
            int max = AwardManager.GetAwardIsLimit(HotProjectDefined.immortalArray_dailyTimes, out isLimit);
            var curr = AwardManager.GetTimes(HotProjectDefined.immortalArray_dailyTimes);
            // Remaining fights are the limit minus times used. A limit of 5 with 2 used shows 3.
            _fightTimeLabel.text = (max - curr).ToString();

        }

        /// <summary>
        /// The window is built from whole hours: entries 0 and 1 of immortalArray_dailyFightTime,
        /// with minutes and seconds fixed at zero.
        /// </summary>
        void RefreshTime()
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            int hour = now.Hour;
            int minute = now.Minute;
            int second = now.Second;

            uint[] startTime = new uint[3] { HotProjectDefined.immortalArray_dailyFightTime[0], 0, 0 };
            uint[] endTime = new uint[3] { HotProjectDefined.immortalArray_dailyFightTime[1], 0, 0 };

            // Converts both the current time and the bounds to seconds since midnight and compares
            // inclusively. With hours 20 and 22, 21:30:00 gives 77400, which lies within
            // 72000–79200.
            int currTotal = hour * 3600 + minute * 60 + second;
            uint startTotal = startTime[0] * 3600 + startTime[1] * 60 + startTime[2] ;
            uint endTotal = endTime[0] * 3600 + endTime[1] * 60 + endTime[2];

            // Inside the window, joined players see the remaining-fight count and no formation
            // button. Outside it, joined players see the button instead.
            if (currTotal >= startTotal && currTotal <= endTotal)
            {
                _stateLabel.text = LangDefined.GetText("开战中");
                _fightTimeLabel.gameObject.SetActive(isJoin);
                _stateFormatBtn.gameObject.SetActive(false);
            }
            else
            {
                _stateLabel.text = LangDefined.GetText("休息中");
                _fightTimeLabel.gameObject.SetActive(false);
                _stateFormatBtn.gameObject.SetActive(isJoin);
            }
            // Always prints the window as hh:00:00--hh:00:00.
            _timeLabel.text = $"{startTime[0].ToString("00")}:{startTime[1].ToString("00")}:{startTime[2].ToString("00")}--{endTime[0].ToString("00")}:{endTime[1].ToString("00")}:{endTime[2].ToString("00")}"; 
        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }

        public override void OnEnable()
        {
            Tick.AddSecondsInvoke(RefreshTime);
            UIEventListener.Get(_stateFormatBtn).onClick += OnClickSetFormation;
        }
        public override void OnDisable()
        {
            Tick.RemoveSecondsInvoke(RefreshTime);

            UIEventListener.Get(_stateFormatBtn).onClick -= OnClickSetFormation;
        }

        void OnClickSetFormation(GameObject go)
        {
            if (_type == 1)
            {
        
                // Type 1 builds the parameter with 14 and then sets fightWayType to 110 before
                // opening FightSettingPanel2 in save mode.
                FightParam fightParam = new FightParam(14);
                fightParam.isSaveMode = true;
                fightParam.goCallBack = (FightParam f) =>
                {
                    
                };
                fightParam.fightWayType = 110;
                UIManager.ShowModule("FightSettingPanel2", fightParam);
            }
            else
            {
                FightParam fightParam = new FightParam(111);
                fightParam.isSaveMode = true;
                fightParam.goCallBack = (FightParam f) =>
                {
                   
                };
              
                // The three-formation panel edits ImmortalArrayManager.dataTemp, with the
                // fight-eligible heroes sorted by the given comparer and the fight pets.
                ImmortalArrayFormationSetting threeArenaFormationSetting = new ImmortalArrayFormationSetting();
                threeArenaFormationSetting.fightParam = fightParam;
                threeArenaFormationSetting.dataSource = ImmortalArrayManager.dataTemp;
                threeArenaFormationSetting.heroList = HotfixHeroManager.GetCanFightHeroList();
                threeArenaFormationSetting.heroSort = App.Property.UnitSortUtil.HeroSort_Fight_Rank_Lv_Camp_Id_Uid;
                threeArenaFormationSetting.petList = PetNewManager.GetFightList();
                Action onSavePetFormationBack = () =>
                {
                    UIManager.HideModule(HotfixUIModuleName.ThronePetFightSettingPanel);
                    UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);           
                };
                // The main save stores all three ways and closes the formation panel.
                Action onSave = () =>
                {
                    ImmortalArrayManager.ReqSave3Formation(new int[] { 111, 112, 113 }, null);
                    UIManager.HideModule(HotfixUIModuleName.ThroneArenaFormationPanel);
                };
                // The pet save also stores all three ways. Once the save returns, it closes the
                // pet panel and reopens the formation panel with the same setting object.
                Action onSavePetFormation = () =>
                {
                    ImmortalArrayManager.ReqSave3Formation(new int[] { 111, 112, 113 }, onSavePetFormationBack);
                };
                threeArenaFormationSetting.onClickPetSave = onSavePetFormation;
                threeArenaFormationSetting.onClickSave = onSave;
                UIManager.ShowModule(HotfixUIModuleName.ThroneArenaFormationPanel, threeArenaFormationSetting);
            }
        }

        /// <summary>
        /// Both are set by Refresh and read by RefreshTime and OnClickSetFormation.
        /// </summary>
        int _type;
        bool isJoin;
    }
}

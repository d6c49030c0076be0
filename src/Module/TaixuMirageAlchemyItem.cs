
/*
 * Draws one list row per alchemy recipe. An idle row offers the add action unless a limit locks
 * it; a running row counts down to its end time each second; a finished row shows the collect
 * button. AlchemyItemInfo carries the recipe id, the building level and the server progress
 * record, which may be null. Clicking the row background opens the info panel for the recipe id.
 * The manager's use and award events, and the countdown reaching zero, re-run Init on the same
 * data to redraw the row.
 */
using Qingame;
using Qingame.Utils;

using System;

using UnityEngine;

using Dalnoro.App.Award;
using Dalnoro.App.Loader;
using Dalnoro.App.Scene;
using Dalnoro.App.TaixuMirage;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    /// <summary>
    /// Data passed to Init. Info stays null for a recipe without a record until UpdateInfo fetches
    /// one.
    /// </summary>
    public class AlchemyItemInfo
    {
        public uint id;
        public uint buildlevel;



        public TaixuMirageAlchemyInfo Info;
    }

    class TaixuMirageAlchemyItem : IGameHotFixListItemInterface
    {

        private UISprite _IconBg;
        private CommonIcon _icon;

        private UILabel _nameLabel;
        private UILabel _stateDesLabel;

        private UILabel _timeLabel;

        private GameObject _getBtn;
        private GameObject _addBtn;
        public AlchemyItemInfo Info { get { return this.info as AlchemyItemInfo; } }


        private GameObject _lock;
        private UILabel _LevelLimitLabel;
        private UILabel _timeLimitLabel;
        private GameObject _clickArea;


        private DateTime _endTime;          //附魔结束时间
        TaixuMirageAlchemyDefinition _def;
        public override void Awake()
        {
            _IconBg = this.transform.Find("Icon").GetComponent<UISprite>();

            _nameLabel = this.transform.Find("nameLabel").GetComponent<UILabel>();

            _stateDesLabel = this.transform.Find("addBtn/stateDesLabel").GetComponent<UILabel>();

            _timeLabel = this.transform.Find("timeLabel").GetComponent<UILabel>();

            _getBtn = this.transform.Find("getBtn").gameObject;

            _addBtn = this.transform.Find("addBtn").gameObject;

            _clickArea = this.transform.Find("Bg").gameObject;

            _lock = this.transform.Find("Lock").gameObject;
            _LevelLimitLabel = this.transform.Find("Lock/LevelLimitLabel").GetComponent<UILabel>();
            _timeLimitLabel = this.transform.Find("Lock/TimeLimitLabel").GetComponent<UILabel>();
        }

        /// <summary>
        /// Rebuilds the whole row from Info, so it can run again on the same data, as the event
        /// handlers do; the icon component is created only on the first call. A null record or an
        /// endTime of 0 means idle. An idle row is locked in place of the add button when the
        /// running-alchemy count reaches param1 of the level definition for id 8 at buildlevel.
        /// </summary>
        public override void Init(object data)
        {
            base.Init(data);
            
            if(_icon == null)
                _icon = AssetManager.AddUIComponent<CommonIcon>(this.transform.Find("IconContainer"));
            if (Info == null)
            {
                UnityEngine.Debug.LogError("Info 为空");
                UnityEngine.Debug.LogError("data 空" + (data == null));
            }
                
            _def = TaixuMirageAlchemyDefined.GetInstance().GetDef(Info.id);

            var lvDef = TaixuMirageBuildDefined.GetInstance().GetLevelDef(8, Info.buildlevel);
            _nameLabel.text = _def.name;

            _addBtn.SetActive(Info.Info == null || Info.Info.endTime == 0);
            _lock.SetActive(false);
            if (Info.Info == null || Info.Info.endTime == 0)
            {
                _getBtn.SetActive(false);
                _timeLabel.gameObject.SetActive(false);

                // The award-limit lock, which shows the time-limit label, is checked only when a
                // record exists. Without one, only the running-count cap applies.
                if (Info.Info != null && _def.limitAwardId != 0)
                {
                    if (AwardManager.IsToLimitClient(_def.limitAwardId))
                    {
                        _LevelLimitLabel.gameObject.SetActive(false);
                        _timeLimitLabel.gameObject.SetActive(true);
                        _lock.SetActive(true);
                        _addBtn.SetActive(false);
                    }
                    else if (TaixuMirageManager.GetCurrentUsingAlchemyNumber() >= lvDef.param1.ToInt32())
                    {
                        _LevelLimitLabel.gameObject.SetActive(false);
                        _timeLimitLabel.gameObject.SetActive(false);
                        _lock.SetActive(true);
                        _addBtn.SetActive(false);
                    }
                    

                }
                else if (TaixuMirageManager.GetCurrentUsingAlchemyNumber() >= lvDef.param1.ToInt32())
                {
                    _LevelLimitLabel.gameObject.SetActive(false);
                    _timeLimitLabel.gameObject.SetActive(false);
                    _lock.SetActive(true);
                    _addBtn.SetActive(false);
                }
            }
            else
            {
                // endTime and now are both in server-local time; a negative difference means the
                // batch has finished.
                _endTime = Info.Info.endTime.ToServerLocalDateTime();
                DateTime now = TimeManager.GetServerLocalDateTime();
                double t = (_endTime - now).TotalSeconds;
               
                _getBtn.SetActive(t < 0);

                if (t >= 0)
                {
                    RefreshTime();
                    // Removing before adding keeps a single per-second callback across repeated
                    // Init calls.
                    Tick.RemoveSecondsInvoke(RefreshTime);
                    Tick.AddSecondsInvoke(RefreshTime);
                }
                else
                    _timeLabel.gameObject.SetActive(false);
            }


            // A started batch of more than one shows the first award's count times the batch
            // count, so 5 per batch times 3 shows 15. Otherwise the icon shows the single-batch
            // count.
            if (Info.Info != null && Info.Info.endTime != 0 && Info.Info.times > 1)
            {
                
              
                UIUtil.UpdateIconShow(_icon, _def.awardIds[0], (byte)IconSystemType.ALL, _def.awardNums[0] * Info.Info.times, false, null, TipsTriggerType.LongPress, (byte)StarShowType.BigNumber);

            }
            else
            {
                UIUtil.UpdateIconShow(_icon, _def.awardIds[0], (byte)IconSystemType.ALL,_def.awardNums[0] , false, null, TipsTriggerType.LongPress, (byte)StarShowType.BigNumber);

            }

        }

        public override void OnEnable()
        {
            UIEventListener.Get(_getBtn).onClick += this.OnClickGet;
            UIEventListener.Get(_clickArea).onClick += this.OnClickAddBtn;
            TaixuMirageManager.OnUseAlchemy += OnUse;
            TaixuMirageManager.OnGetAlchemyAward += OnGetAward;
        }

        /// <summary>
        /// Besides undoing OnEnable's subscriptions, this stops the countdown so a hidden row does
        /// not tick.
        /// </summary>
        public override void OnDisable()
        {
            UIEventListener.Get(_getBtn).onClick -= this.OnClickGet;
            UIEventListener.Get(_clickArea).onClick -= this.OnClickAddBtn;
            TaixuMirageManager.OnUseAlchemy -= OnUse;

            TaixuMirageManager.OnGetAlchemyAward -= OnGetAward;

            Tick.RemoveSecondsInvoke(RefreshTime);
        }

        public override void RefreshUI()
        {

        }

        public override void Start()
        {

        }

        public override void OnDestory()
        {

        }


        public void OnClickAddBtn(GameObject btn)
        {
            TaixuMirageBuildDefined.GetInstance().GetLevelDef(8, Info.buildlevel);

            UIManager.ShowModule(HotfixUIModuleName.TaixuAlchemyInfoPanel, Info.id);
        }

        /// <summary>
        /// Remaining time is recomputed at the click. At exactly 0 seconds both the button and the
        /// time label hide, but the request is still sent because t &gt; 0 is false.
        /// </summary>
        public void OnClickGet(GameObject btn)
        {
            DateTime now = TimeManager.GetServerLocalDateTime();
            double t = (_endTime - now).TotalSeconds;
            _getBtn.SetActive(t < 0);
            _timeLabel.gameObject.SetActive(t > 0);
            if (!(t > 0))
            {
                TaixuMirageManager.ReqGetAlchemyAward(Info.id,true);
            }
        }
        

        /// <summary>
        /// Per-second countdown. Once the remaining time is negative, it redraws the row through
        /// Init, which does not register the callback again for a finished row, then unregisters
        /// itself.
        /// </summary>
        public void RefreshTime()
        {

            DateTime now = TimeManager.GetServerLocalDateTime();
            double t = (_endTime - now).TotalSeconds;
            _getBtn.SetActive(t < 0);
            _timeLabel.gameObject.SetActive(t >= 0);
            if (t >= 0)
            {
                // The cast to uint drops fractional seconds.
                _timeLabel.text = TimeUtil.Format((uint)t);
            }
            else
            {
                UpdateInfo();
                Init(Info);

                Tick.RemoveSecondsInvoke(RefreshTime);
            }
        }

        public void OnGetAward()
        {
            UpdateInfo();
            Init(Info);
        }

        public void OnUse()
        {
            UpdateInfo();
            Init(Info);
        }

        /// <summary>
        /// Fetches the record only when none is held; a record that is already held is not fetched
        /// again.
        /// </summary>
        public void UpdateInfo()
        {
            if (Info.Info == null)
                Info.Info = TaixuMirageManager.GetAlchemyInfo(Info.id);
        }
    }
}

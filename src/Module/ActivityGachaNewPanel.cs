/*
 * Shows one summon activity as a page. Init resolves the ActivityInfo to gacha data through
 * ActivityManager.activityGachaHandler, marks the activity as looked at, and refreshes the
 * background and the remaining-time label. OnEnable wires the four buttons, the join and
 * join-error events and a once-per-second tick, and OnDisable removes each of them. A single or
 * ten summon click first checks the data, hero capacity, bag space and the daily limit. It then
 * either sends a join request for 1 or 10 summons or opens the exchange panel when the cost item
 * is short. The isReq flag blocks repeat requests until a join event or error arrives, and a
 * successful result opens the result panel with callbacks that repeat the summon.
 */
using System;
using Dalnoro.App.Activity;
using Dalnoro.App.Gacha;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Module;
using Dalnoro.Mount;
using Dalnoro.UI;
using UnityEngine;
using Qingame.Utils;
namespace Dalnoro.Module
{
    public class ActivityGachaNewPanel : IGameHotFixPanelInterface
    {
        #region BaseFunction

        GameObject _btnGacha1;
        GameObject _btnGacha10;
        GameObject _btnDetail;
        GameObject _btnGoto;

        CommonIcon _IconCostGacha1;
        CommonIcon _IconCostGacha10;

        UILabel _labelCostGacha1;
        UILabel _labelCostGacha10;
        UILabel _labelGacha1;
        UILabel _labelFree;
        UILabel _labelGacha10;
        UILabel _labelLastTime;

        ActivityGachaData _data;
        UITexture _bg;
        UIPreviewLoader _bgLoader;
        ActivityInfo _activityInfo;


        /// 初始化,放入对象池前执行
        public override void Awake()
        {
            // Children are found once by fixed path; if a child is renamed in the prefab, Find
            // returns null and reading gameObject or GetComponent on it throws.
            _btnGacha1 = transform.Find("BtnGachaOnce").gameObject;
            _btnGacha10 = transform.Find("BtnGachaTen").gameObject;
            _btnDetail = transform.Find("BtnGachaDetail").gameObject;
            _labelLastTime = transform.Find("labelLastTime").GetComponent<UILabel>();
            _bg = transform.Find("BgTexture").GetComponent<UITexture>();
            _labelCostGacha1 = transform.Find("BtnGachaOnce/labelCost").GetComponent<UILabel>();
            _labelGacha1 = transform.Find("BtnGachaOnce/labelDes").GetComponent<UILabel>();
            _labelFree = transform.Find("BtnGachaOnce/labelFree").GetComponent<UILabel>();
            _labelCostGacha10 = transform.Find("BtnGachaTen/labelCost").GetComponent<UILabel>();
            _labelGacha10 = transform.Find("BtnGachaTen/labelDes").GetComponent<UILabel>();
            _btnGoto = transform.Find("BtnGoto").gameObject;
        }

        /// <summary>
        /// 为Panel传递数据
        /// </summary>
        public override void Init(object obj = null, bool isResume = false)
        {
            // Any other argument, null included, hides the panel instead of leaving it open
            // without data.
            if (obj is ActivityInfo)
            {
                _activityInfo = obj as ActivityInfo;
                // IsCanGacha treats a null _data as not ready, so every summon click returns early
                // until data exists.
                _data = ActivityManager.activityGachaHandler.GetData(_activityInfo.id);
                ActivityManager.SetActivityLook( _activityInfo );
                RefreshAllInfo();
            }
            else
            {
                UIManager.HideModule("ActivityGachaNewPanel");
            }
            
        }
        public override void OnClose(GameObject button = null)
        {
        }

        /// 析构,放入对象池前执行
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Each removal mirrors an addition in OnEnable, so a pooled panel that is enabled
            // again holds exactly one subscription per handler.
            UIEventListener.Get(_btnGacha1).onClick -= OnClickGacha1;
            UIEventListener.Get(_btnGacha10).onClick -= OnClickGacha10;
            UIEventListener.Get(_btnDetail).onClick -= OnClickDetail;
            UIEventListener.Get(_btnGoto).onClick -= OnClickGoTo;
            ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent -= OnJoinActivityError;
            Tick.RemoveSecondsInvoke( OnSecendUpdate );

        }

        public override void OnEnable()
        {
            // Cleared on every enable so a request still pending when the panel was hidden cannot
            // lock the buttons after it reopens.
            isReq = false;
            UIEventListener.Get(_btnGacha1).onClick += OnClickGacha1;
            UIEventListener.Get(_btnGacha10).onClick += OnClickGacha10;
            UIEventListener.Get(_btnDetail).onClick += OnClickDetail;
            UIEventListener.Get(_btnGoto).onClick += OnClickGoTo;
            ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
            ActivityManager.OnJionActivityErrorEvent += OnJoinActivityError;
            Tick.AddSecondsInvoke( OnSecendUpdate );
        }


        /// <summary>
        /// 直接显示脚本前开始
        /// </summary>
        public override void Start()
        {
        }
        #endregion

        /// <summary>
        /// 是否可以召唤
        /// </summary>
        /// <param name="times"></param>
        /// <returns></returns>
        bool IsCanGacha(int times)
        {
            // Checks run in order and stop at the first failure: data present, room for `times`
            // more heroes, then free bag space.
            if (_data == null)
            {
                return false;
            }

            if (HeroManager.VerifyHeroCount(times) == false)
            {
                return false;
            }

            if (PropertyVerify.VerifyBagFree() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Raised just before a join request and cleared by OnJoinActivityEvent,
        /// OnJoinActivityError or OnEnable; while it is set, both summon clicks return at once.
        /// </summary>
        bool isReq = false;
        ///1次
        /// 
        public void OnClickGacha1(GameObject button)
        {
            if (isReq || !IsCanGacha(1))
            {
                return;
            }

            // A timesLimit of 0 means no daily cap. With limit 50 and dayCount 49, a single summon
            // passes (50) while a ten summon is refused (59 > 50).
            if (_data.def.timesLimit != 0 && _data.dayCount + 1 > _data.def.timesLimit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("召唤已达每日限制次数"));
                return;
            }
            //如果存在免费想笔计算免费时间 有免费时间则检查道具

            if ((this._data.def.freeTime > 0L && this.GetFreeCountDown() <= 0L) || ItemManager.GetItemCount(_data.def.costItem) >= _data.def.costNum1)
            {
                // Reached when a free cooldown exists and has run out, or when the player holds at
                // least costNum1 of costItem. The free case passes even with zero items.
                isReq = true;
                // ClearHeroGet and OpenGet run before the request, and OpenHeroGet runs in
                // OnJoinActivityEvent once the result for this activity arrives.
                HeroManager.ClearHeroGet();
                PropertyManager.OpenGet();
                ActivityManager.ReqJoinActivity(_data.def.id, _data.def.subId, 1);
            }
            else
            {
                // Too few cost items and no free summon: the exchange panel opens with the gacha
                // definition.
                UIManager.ShowModule(UIModuleName.GachaExchangePanel, _data.def);
            }
        }

        ///10次
        public void OnClickGacha10(GameObject button)
        {
            if (isReq || !IsCanGacha(10))
            {
                return;
            }

            if (_data.def.timesLimit != 0 && _data.dayCount + 10 > _data.def.timesLimit)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("召唤已达每日限制次数"));
                return;
            }

            // The ten summon has no free path; only the item count against costNum10 decides.
            if (ItemManager.GetItemCount(_data.def.costItem) >= _data.def.costNum10)
            {
                isReq = true;
                HeroManager.ClearHeroGet();
                PropertyManager.OpenGet();
                ActivityManager.ReqJoinActivity(_data.def.id, _data.def.subId, 10);
            }
            else
            {
                UIManager.ShowModule(UIModuleName.GachaExchangePanel, _data.def);
            }
        }

        /// <summary>
        /// An error only releases the request lock; the buttons work again and nothing else
        /// changes.
        /// </summary>
        void OnJoinActivityError(uint activityId)
        {
            isReq = false;
        }

        /// <summary>
        /// The lock is released for every join event, even one for another activity, because the
        /// handler listens globally.
        /// </summary>
        void OnJoinActivityEvent(uint activityId, uint step, string type, int? param)
        {
            isReq = false;
            GachaManager.needResultShowEggEffect = true;

            // Only a result for this panel's activity opens the result view and refreshes the
            // page.
            if (_data != null && activityId == _data.def.id)
            {
                if(_data.lastHeroIdList.Count > 0 )
                {
                    var info = "";
                    _data.def.passHotData.TryGetValue("type", out info);
                    // A fresh definition carries only the cost fields, with both diamond costs set
                    // to 0, for the result panel's repeat buttons.
                    var def = new GachaDefinition();

                    def.againBtnDes10 = _data.def.againBtnDes10;
                    def.costItem = _data.def.costItem;
                    def.costNum1 = _data.def.costNum1;
                    def.costNum10 = _data.def.costNum10;
                    def.diamondNum1 = 0;
                    def.diamondNum10 = 0;

                    // The repeat callbacks call the click handlers with a null button, so a repeat
                    // from the result panel passes the same checks, limit and lock.
                    System.Action again = () => { OnClickGacha1(null); };
                    System.Action again10 = () => { OnClickGacha10(null); };
                    UIManager.ShowModule("GachaResultPanel", new object[] { _data.lastHeroIdList , def , again , again10  });
                }

                HeroManager.OpenHeroGet();
                RefreshAllInfo();
            }
        }

        void RefreshBG()
        {
            if (_bgLoader == null)
            {
                // The loader component is added on first use and reused on later refreshes.
                _bgLoader = _bg.transform.AddComponent<UIPreviewLoader>();
            }

            // A load starts only when no texture is set or its name differs from bgImgId. With
            // bgImgId 1203 and a texture named "1203", nothing reloads.
            if (_bg.mainTexture == null || _bg.mainTexture.name != _activityInfo.definition.bgImgId.ToString())
            {
                _bgLoader.Init("Preview/Activity", _activityInfo.definition.bgImgId);
            }
        }


        /// 详情按钮
        public void OnClickDetail(GameObject button)
        {
            // The "group" entry of passHotData is parsed as a uint; a missing or empty entry opens
            // nothing.
            var groupValue = "";
            uint groupIndexRatio = 0;
            _data.def.passHotData.TryGetValue("group", out groupValue);
            if (!string.IsNullOrEmpty(groupValue))
            {
                groupIndexRatio = groupValue.ToUInt32();
                UIManager.ShowModule("GachaRatioPanel", groupIndexRatio);
            }
        }

        /// <summary>
        /// Remaining cooldown is the last free time plus def.freeTime minus server time, clamped at
        /// 0. With 1000 + 3600 and now 4000 it gives 600; at now 5000 it gives 0. It also returns 0
        /// when def.freeTime is 0, which is why OnClickGacha1 checks freeTime &gt; 0 too.
        /// </summary>
        public long GetFreeCountDown()
        {
            if (_data.def.freeTime > 0L)
            {
                long value = 0;
                if( _data != null )
                {
                    value = _data.freeTime + _data.def.freeTime - TimeManager.serverLocalTimestamp;
                }

                if (value < 0)
                {
                    value = 0L;
                }

                return value;
            }

            return 0L;
        }

        void RefreshAllInfo()
        {
            // Runs from Init and after each result for this activity.
            RefreshBG();
            UpdateFreeTime();
            RefreshTenBtnShow();
            UpdateActivityLastTime();
        }

        void RefreshTenBtnShow()
        {
        }


        /// <summary>
        /// Registered in OnEnable through Tick.AddSecondsInvoke and removed in OnDisable.
        /// </summary>
        void OnSecendUpdate()
        {
            UpdateActivityLastTime();

            UpdateFreeTime();
        }

        public void UpdateActivityLastTime()
        {
            // Before Init has supplied an activity, the label stays untouched.
            if (_activityInfo != null)
            {
                var timeDisc = "";
                ActivityManager.GetActivityTimeDes(out timeDisc, _activityInfo, false);
                _labelLastTime.text = timeDisc;
            }
        }

        public void UpdateFreeTime()
        {

        }


        /// 去召唤點擊
        public void OnClickGoTo(GameObject btn)
        {
            // Opens the GachaNewPanel module by name; this panel is not hidden here.
            UIManager.ShowModule("GachaNewPanel");
        }

    }


}

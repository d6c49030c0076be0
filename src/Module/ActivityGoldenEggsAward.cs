/*
 * Shows one reward slot of a golden-eggs activity: the first reward of its definition in an icon,
 * an optional special marker, and a highlight or gray state based on whether the reward can be
 * claimed or is already claimed. Init stores the activity info, definition and sort value, then
 * draws through RefreshUI. OnEnable and OnDisable attach and detach the click handler and the
 * award-claimed event, and that event redraws the slot when its id and subId match. A click checks
 * that the activity is open, then claims, confirms or explains.
 */
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using UnityEngine;

namespace Dalnoro.Module
{
    public class ActivityGoldenEggsAward : IGameHotFixItemInterface
    {
        public int sort;
        public ActivityGoldenEggsDefinition def;
        public ActivityGoldenEggsInfo goldenEggsInfo;
        private CommonIcon _icon;
        private GameObject _effect;
        private Transform _special;

        public override void Awake()
        {
            _effect = transform.Find("Effect").gameObject;
            // The Special child is optional; when it is missing, _special stays null and RefreshUI
            // skips the marker.
            if (transform.Find("Special") != null)
            {
                _special = transform.Find("Special");
            }
        }

        /// <summary>
        /// The icon is created lazily here or in RefreshUI, so calling SetSize before Init keeps
        /// this size instead of RefreshUI's 65 default.
        /// </summary>
        public void SetSize(int s)
        {
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
                _icon.SetSize(s,s,false);
            }
            else
            {
                _icon.SetSize(s,s,false);
            }
        }

        public void Init(ActivityGoldenEggsInfo goldenEggsInfo,ActivityGoldenEggsDefinition def,int sort)
        {
            this.goldenEggsInfo = goldenEggsInfo;
            this.def = def;
            this.sort = sort;
            RefreshUI();
        }

        public void RefreshUI()
        {
            // The 65x65 default applies only when SetSize has not already created the icon.
            if (_icon == null)
            {
                _icon = AssetManager.AddUIComponent<CommonIcon>(transform.Find("Icon").gameObject);
                _icon.SetSize(65,65,false);
            }
            // Only the first reward in the definition's list is shown; a null or empty list leaves
            // the icon as it was.
            var list = def.getList.list;
            if (list != null)
            {
                if (list.Count>0)
                {
                    var award = list[0];
                    UIUtil.UpdateIconShow(_icon,award.id,award.type,award.count,false,gameObject);
                }
            }
            if (_special!=null)
            {
                _special.gameObject.SetActive(def.isSpecial);
            }


            // A claimed slot is grayed with no effect; an unclaimed slot is not gray and shows the
            // effect only when the handler reports it claimable.
            var isOver = ActivityManager.IsGetAwardOver(goldenEggsInfo.activityInfo,def);
            bool isCan = false;
            if (!isOver)
            {
                isCan = HotfixActivityManager.activityGoldenEggsHandler.IsCanGet(goldenEggsInfo,def); 
                _effect.SetActive(isCan);
                _icon.SetGray(false);
            }
            else
            {
                _effect.SetActive(false);
                _icon.SetGray(true);
            }
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // These removals mirror OnEnable; without them, each re-enable would add another
            // handler and one click or award event would run it more than once.
            UIEventListener.Get(gameObject).onClick -= OnItemClick;
	        ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(gameObject).onClick += OnItemClick;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
        }

        private void OnGetActivityAwardEvent(uint id, uint subId, string arg3)
        {
	        // The event fires for every claimed award, so only a matching id and subId redraws
	        // this slot.
	        if (id == def.id && subId == def.subId)
	        {
		        RefreshUI();
	        }
        }

        void OnItemClick(GameObject go)
        {
            // When the activity is not open, a localized tip is shown and nothing else happens.
            if (ActivityManager.GetActivityOpenState(goldenEggsInfo.activityInfo) != ActivityOpenState.Open)
            {
                UIManager.ShowFloatTips(LangDefined.GetText("活动已结束"),1);
                return;
            }
            var isOver = ActivityManager.IsGetAwardOver(goldenEggsInfo.activityInfo,def);
            // Clicking an already-claimed slot does nothing.
            if (!isOver)
            {
                var isCan = HotfixActivityManager.activityGoldenEggsHandler.IsCanGet(goldenEggsInfo,def);
                if (isCan)
                {
                    // Type 1 rewards are requested at once; any other type shows a confirmation
                    // alert and requests only from its callback.
                    if (def.type == 1)
                    {
                        ActivityManager.ReqGetActivityAward(def.id,def.subId,null);
                    }
                    else
                    {
                        UIManager.ShowAlert("DefaultConfirmAlertPanel", LangDefined.GetText("是否领取当前终极大奖?"), delegate (object o) {
                            ActivityManager.ReqGetActivityAward(def.id, def.subId, null);
                        });                        
                    }                    
                }
                else
                {
                    // For type 1, the tip formats def.cardDes into the localized text; other types
                    // show a different tip, passing 1.5 instead of 1.
                    if (def.type == 1)
                    {
                        UIManager.ShowFloatTips(string.Format(LangDefined.GetText("您需要激活{0}号水晶可领取奖励"),def.cardDes),1);
                    }
                    else
                    {
                        UIManager.ShowFloatTips(LangDefined.GetText("您需要激活所有的水晶才可领取奖励，长按奖励图标可查看奖励详情"),1.5f);
                    }
                }
            }
        }

        public override void Start()
        {
        }
    }
}

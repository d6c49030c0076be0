/*
 * Shows a day-by-day payment activity. It has a horizontal row of day entries limited to the
 * player's current group, a progress bar under them, the rewards of the current entry, and a
 * pop-up preview of any clicked entry's rewards. Awake caches the child widgets, and Init runs
 * after it. Init builds the row through InitSV, which sets curInfo and curList, and only then
 * calls RefreshCurInfo, which reads both. The award, push and award-value events wired in OnEnable
 * all lead back to RefreshCurInfo. A once-per-second tick keeps the remaining-time label current.
 */
using Qingame.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{

    //领取金额预设
    public class ActivityDayPilePay2Panel : IGameHotFixActivityPanelInterface
    {
        PrefabMount _prefabMount;
        UILabel _timeLabel;
        UILabel _desLabel;
        UIPreviewLoader _unitImgLoader;
        UIPreviewLoader _titleLoader;
        UILabel _gotoLabel;
        GameObject _gotoBtn;

        HotfixList _sv;
        UIProgressBar bar;

        UIGrid _iconGrid;
        UIScrollView _uiSv;

        /// <summary>
        /// Pooled icons for the current entry's rewards, grown on demand by RefreshRewardList and
        /// released in OnDisable.
        /// </summary>
        ListCache<CommonIcon> _iconList = new ListCache<CommonIcon>();
        /// <summary>
        /// A separate pool for the preview pop-up, so opening a preview does not disturb the icons
        /// of the current entry.
        /// </summary>
        ListCache<CommonIcon> _iconListPreview = new ListCache<CommonIcon>();

        UIGrid _iconGridPreview;
        UIScrollView _uiSvPreview;
        GameObject _mask;

        UIPanel _perviewPanel;

        /// <summary>
        /// The entry InitSV picks as the player's current day. RefreshCurInfo and the go-to button
        /// both read it, and no later event picks it again.
        /// </summary>
        ActivityDayPilePayItemInfo curInfo;
        Transform _perViewPos;

        /// <summary>
        /// Cell width of the day grid, read once in Awake, so the progress bar's length matches the
        /// spacing of the day entries.
        /// </summary>
        float x;

        /// <summary>
        /// Day entries of the player's group in configured order, kept so RefreshCurInfo can turn
        /// the day count into a bar fraction.
        /// </summary>
        List<ActivityDayPilePayItemInfo> curList;

        public override void ActivityListInfoToReset()
        {
        }

        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _unitImgLoader = transform.Find("PersonTexture").AddComponent<UIPreviewLoader>();
            _titleLoader = transform.Find("TitleTexture").AddComponent<UIPreviewLoader>();
            _gotoBtn = transform.Find("Before/GoBtn").gameObject;
            _gotoLabel = transform.Find("Before/GoBtn/gotoLabel").GetComponent<UILabel>();

            UIGrid sv = transform.Find("Scroll View/Table").GetComponent<UIGrid>();
            x = sv.cellWidth;

            _sv = gameObject.AddComponent<HotfixList>();
            _sv.itemObject = _prefabMount.GetGameObject("ActivityDayPilePay2Item");
            bar = transform.Find("Scroll View/BarBg").GetComponent<UIProgressBar>();

            _uiSv = transform.Find("PanelScroller").GetComponent<UIScrollView>();
            _iconGrid = transform.Find("PanelScroller/Grid").GetComponent<UIGrid>();


            _mask= transform.Find("previewPanel/mask").gameObject;
            _perViewPos = transform.Find("previewPanel/pos");

            _uiSvPreview = transform.Find("previewPanel/pos/show/PanelScroller").GetComponent<UIScrollView>();
            _iconGridPreview = transform.Find("previewPanel/pos/show/PanelScroller/Grid").GetComponent<UIGrid>();


            _perviewPanel = transform.Find("previewPanel").GetComponent<UIPanel>();

            // Sort orders stack the layers: the go button's "Before" panel at 1, the day list at
            // 2, the reward scroller at 3, the preview at 5 and its scroller at 6. This makes the
            // preview draw above everything it covers.
            UIUtil.UpdatePanelOrder(transform.Find("Before").GetComponent<UIPanel>(), 1);
            

            UIUtil.UpdatePanelOrder(_perviewPanel, 5);
            UIUtil.UpdatePanelOrder(_uiSvPreview.GetComponent<UIPanel>(), 6);

   




            UIUtil.UpdatePanelOrder(_sv.GetComponent<UIPanel>(), 2);
            UIUtil.UpdatePanelOrder(_uiSv.GetComponent<UIPanel>(), 3);


        }


        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Init(ActivityInfo info)
        {
            // The handler is primed with the id of the bound activityInfo, not the info argument,
            // before any GetInfo call below.
            HotfixActivityManager.activityDayPilePayHandler.InitInfoDict(activityInfo.id);


            // The panel starts with the preview hidden, reusing the mask handler, which only
            // deactivates the panel.
            OnClickMask(null);

            // InitSV must run first because it sets curInfo and curList, which RefreshCurInfo
            // needs for the label, reward list and bar.
            InitSV();
            RefreshCurInfo();


            SecondsInvoke();
            // Removing before adding keeps a single registration if Init runs again while the
            // panel stays enabled.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            Tick.AddSecondsInvoke(SecondsInvoke);
            SetBg();
            SetTitle();
            SetDes();

        }

        public override void OnDestory()
        {
        }

        public override void Start()
        {
        }



        void SetBg()
        {
            string imgId = string.Empty;

            if (activityInfo != null)
            {
                // "unitImgId" is an optional string in the definition's extra data.
                // Convert.ToUInt32 throws on text that is not a non-negative integer, and an id of
                // 0 leaves the loader untouched.
                if (activityInfo.definition.passHotData.TryGetValue("unitImgId", out imgId))
                {
                    if (!string.IsNullOrEmpty(imgId))
                    {
                        uint id = System.Convert.ToUInt32(imgId);
                        if (id != 0)
                        {
                            _unitImgLoader.Init("Preview/Activity", id);
                        }
                    }
                }
            }

           
        }


        void SetTitle()
        {
            if (activityInfo != null)
            {
                if (activityInfo.definition.titleImgId != 0)
                {
                    _titleLoader.Init("Preview/Activity", activityInfo.definition.titleImgId);
                }
            }
        }



        void SetDes()
        {
            if (activityInfo != null )
            {
                _desLabel.text = LangDefined.GetText(activityInfo.definition.des);
            }
        }


        void RefreshCurInfo()
        {
            // curInfo only changes in InitSV, so this copy is the entry chosen when the list was
            // built.
            ActivityDayPilePayItemInfo lastInfo = curInfo;
            ActivityDayPilePayInfo info = HotfixActivityManager.activityDayPilePayHandler.GetInfo((ActivityInfo)activityInfo);

            // The bar fraction is (day - 1) / (entries - 1). With 7 entries and day 3 it is 2 / 6
            // ≈ 0.33, and day 7 fills it. A one-entry list skips this, which also avoids dividing
            // by zero.
            if (curList !=null)
            {
                if (curList.Count>1)
                {
                    bar.value = (float)(info.day - 1) / (float)(curList.Count - 1);
                }
            }

            // The go button is greyed once today's requirement is met.
            _gotoBtn.GetComponent<UIWidget>().SetGray(info.isCompleteToDay) ;
            // With no current entry, the pay label and reward list keep their previous content.
            if (lastInfo==null)
            {
                return;
            }
            _gotoLabel.text = string.Format(LangDefined.GetText("{0}元前往充值"),lastInfo.definion.payNum);

    
            // The current rewards are drawn as selected once today is complete.
            RefreshRewardList(lastInfo, _iconGrid, _uiSv, _iconList, info.isCompleteToDay);
        }


        void InitSV()
        {
            if (activityInfo != null)
            {
              
                ActivityDayPilePayInfo info = HotfixActivityManager.activityDayPilePayHandler.GetInfo((ActivityInfo)activityInfo);
                List<ActivityDayPilePayItemInfo> list = new List<ActivityDayPilePayItemInfo>();

                for (int i = 0; i < activityInfo.definition.childList.Count; i++)
                {
                    ActivityDayPilePayItemInfo _tempInfo = new ActivityDayPilePayItemInfo();
                    _tempInfo.definion = activityInfo.definition.childList[i] as ActivityDayPilePayDefinition;

                    //判断当前的状态
                    if (_tempInfo.definion.group==info.group && _tempInfo.definion.pileDay ==info.day && info.isCompleteToDay)
                    {
                        curInfo = _tempInfo;
                    }
                    else if (_tempInfo.definion.group == info.group && _tempInfo.definion.pileDay == info.day+1 && !info.isCompleteToDay)
                    {
                        curInfo = _tempInfo;
                    }

                    // Every entry opens the reward preview through ClickDayItem when clicked.
                    _tempInfo.clickCallback = ClickDayItem;


                    list.Add(_tempInfo);
                }


                // Past or at the last configured day of the player's group, that group's final
                // entry becomes current.
                ActivityDayPilePayItemInfo groupLast = list.FindLast((p) => p.definion.group == info.group);
                // The group's last entry in list order is treated as its final day, so
                // configuration order decides which entry that is.
                if (groupLast != null && info.day>=groupLast.definion.pileDay)
                {
                    curInfo = groupLast;
                }

                // Only entries of the chosen entry's group are kept. curInfo must be set by this
                // point. Because curInfo itself is kept, the list cannot end up empty, which the
                // next line relies on.
                list.RemoveAll((p) =>
                {
                    return !(p.definion.group == curInfo.definion.group);
                });

                // The flag goes on the last entry of the filtered group, not on the last entry of
                // the whole configuration.
                list[list.Count-1].islast = true;


                curList = list;
                UIWidget b = bar.GetComponent<UIWidget>();

                // The bar spans from the first cell to the last: 7 entries with a 120-unit cell
                // give 6 * 120 = 720.
                b.width = (int)((list.Count-1)*x);

                _sv.InitListWithCache(list);

            }
        }



        /// <summary>
        /// Shared by the current-reward strip and the preview. It reuses icons in iconlist by
        /// index, adds pooled icons only when the rewards outnumber them, and clears the surplus.
        /// isGet marks every shown icon as selected. Nothing changes when the definition has no
        /// award list.
        /// </summary>
        void RefreshRewardList(ActivityDayPilePayItemInfo Info,UIGrid _table,UIScrollView _scrollView, ListCache<CommonIcon> iconlist,bool isGet)
        {
            if (Info.definion.awards != null)
            {
                int iconCount = 0;

                for (int i = 0; i < Info.definion.awards.Count; i++)
                {
                    AwardInfoDefinition data = Info.definion.awards[i];

                   CommonIcon icon;


                    if (iconCount >= iconlist.Count)
                    {

                        CommonIcon item = GameObjectPoolManager.iconCache.AddComponent(_table.gameObject);
                        iconlist.Add(item);
                    }
                    icon = iconlist[iconCount];


                    icon.AddComponent<TwoDragScrollView>();
                    icon.isTrigger = true;
                    icon.SetSize(80,80);
                    icon.gameObject.SetActive(true);
                    UIUtil.UpdateIconShow(icon, data.id, data.type, data.count, false, icon.gameObject, TipsTriggerType.Click, 2);
                    icon.SetGetNum(data.count);
                   
                    icon.isSelect = isGet;
                    iconCount++;
                }


                List<CommonIcon> list = iconlist.GetList();
                // Icons past the reward count are cleared, so a shorter reward list does not leave
                // old icons showing.
                for (int j = iconCount; j < list.Count; j++)
                {
                    iconlist[j].Clear();
                }

                // Capacity is the panel width divided by the scaled cell width. A 400-wide panel
                // with 100-wide cells at scale 1 holds 4, so 3 rewards are centred, while 4 or
                // more are laid out from the top pivot.
                if (iconCount < _scrollView.panel.width / (_table.cellWidth * _table.transform.localScale.x))
                {
                    _table.pivot = UIWidget.Pivot.Center;
                    _scrollView.contentPivot = UIWidget.Pivot.Center;
                }
                else
                {
                 

                    _table.pivot = UIWidget.Pivot.Top;
                    _scrollView.contentPivot = UIWidget.Pivot.Top;

                }
                // Reposition runs before ResetPosition so the scroll view measures the new layout.
                _table.Reposition();
                _scrollView.ResetPosition();
            }
        }


        public override void OnDisable()
        {
            // Unsubscribes everything OnEnable added, so a hidden panel gets no refreshes. The
            // current-reward pool is released here, but the preview pool is not.
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            UIEventListener.Get(_gotoBtn).onClick -= OnClickGoTo;
            UIEventListener.Get(_mask).onClick -= OnClickMask;
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange -= OnActivityPushChange;
            AwardManager.OnAwardValueChanged -= OnAwardValueChanged;


            _iconList.OnDisable();

        }



        public override void OnEnable()
        {
            // Every subscription here is undone in OnDisable.
            UIEventListener.Get(_gotoBtn).onClick += OnClickGoTo;
            UIEventListener.Get(_mask).onClick += OnClickMask;
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            ActivityManager.OnServicePushActivityChange += OnActivityPushChange;
            AwardManager.OnAwardValueChanged += OnAwardValueChanged;

        }

        /// <summary>
        /// The three event handlers ignore their arguments and redraw the current state whichever
        /// activity raised the event.
        /// </summary>
        private void OnAwardValueChanged(AwardTimesInfo obj)
        {

            RefreshCurInfo();
        }

        private void OnGetActivityAwardEvent(uint arg1, uint arg2, string arg3)
        {
            RefreshCurInfo();
        }

        private void OnActivityPushChange(uint arg1, bool arg2)
        {
            RefreshCurInfo();
        }

        void OnClickMask(GameObject go)
        {
            _perviewPanel.gameObject.SetActive(false);

        }


        /// <summary>
        /// Jumps to the destination set on the current entry. With no current entry, the click does
        /// nothing.
        /// </summary>
        void OnClickGoTo(GameObject go)
        {

            if (curInfo!=null)
            {
                PanelGoToUtil.GoTo(curInfo.definion.tran, null);
            }


        }




        /// <summary>
        /// Runs once from Init and then every second through Tick.
        /// </summary>
        void SecondsInvoke()
        {
            string timeStr = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeStr, activityInfo, true);
            _timeLabel.text = timeStr;
        }



        void ClickDayItem(GameObject go)
        {
            _perviewPanel.gameObject.SetActive(true);


            // The clicked object carries a HotfixListItem whose item is the day view, and the
            // entry data is taken from that view.
            ActivityDayPilePay2Item UiItem =go.GetComponent<HotfixListItem>()._item as ActivityDayPilePay2Item;


            ActivityDayPilePayItemInfo Info = UiItem.Info;


            ActivityDayPilePayInfo info = HotfixActivityManager.activityDayPilePayHandler.GetInfo((ActivityInfo)activityInfo);
            // Rewards count as reached when the player's day is at or past the clicked entry's
            // pileDay. On day 3, entries 1 to 3 show as selected and entry 4 onward do not.
            bool current = info != null && info.day >= Info.definion.pileDay;

            // Moves the pop-up anchor onto the clicked entry.
            _perViewPos.position = go.transform.position;

            RefreshRewardList(Info, _iconGridPreview, _uiSvPreview, _iconListPreview, current);
        }


    }
}

/*
 * A panel that lists the shop entries of one activity and of related activities in a loop scroll
 * view. Awake finds the labels and optional portrait and calls the virtual AwakeSv, which builds
 * the scroll view. Init stores the ActivityInfo, hides the time labels, rebuilds the list, starts
 * the portrait load and shows the description. Each entry is wrapped as an ActivityShopItemInfo
 * under the "info" key, which the row items read back in their own Init. A VIP level change
 * rebuilds the list, and OnDisable cancels the portrait load and removes the event handlers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.UI;
using Dalnoro.Mount;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using Dalnoro.App.Misc;
using Qingame.Utils;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnValueGiftbagPanel : IGameHotFixActivityPanelInterface
    {
        protected HotfixCurrencyLoopScrollView _sv;
        protected List<ActivityInfo> _activityInfoList = new List<ActivityInfo>();
        protected PrefabMount _prefabMount;
        protected UILabel _timeLabel;
        protected UILabel _desLabel;
        protected UITexture _personTexture;
        protected ActivityInfo _curActivityInfo;
        protected UILabel _currentTimeLabel; //当前时间
        /// <summary>
        /// _prefabMount must be assigned before AwakeSv runs, because AwakeSv takes the row prefab
        /// from it. The PersonTexture child is optional; the other children are looked up directly.
        /// </summary>
        public override void Awake()
        {
            _prefabMount = transform.GetComponent<PrefabMount>();
            AwakeSv();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            var textrueTrans = transform.Find("PersonTexture");
            if (textrueTrans!=null)
            {
                _personTexture = textrueTrans.GetComponent<UITexture>();
            }
            _desLabel = transform.Find("DesLabel").GetComponent<UILabel>();
            _currentTimeLabel = transform.Find("CurrentTimeLabel ").GetComponent<UILabel>();
        }

        /// <summary>
        /// Subclasses override this hook to use a different row prefab and row class. The row
        /// prefab is configured with the grid's cell size and per-line count.
        /// </summary>
        protected virtual void AwakeSv()
        {
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _sv.GetComponent<UIPanel>().addOrder = 2;
            var prefab = _prefabMount.GetGameObject(typeof(ActivityPlayerReturnValueGiftbagItem).Name);
            prefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityPlayerReturnValueGiftbagItem).Name;
            _sv.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
        }

        public override void ActivityListInfoToReset()
        {
        }

        /// <summary>
        /// _curActivityInfo is set before the refresh calls because each of them reads it.
        /// </summary>
        public override void Init(ActivityInfo info)
        {
            _activityInfoList.Clear();
            _curActivityInfo = info;

            RefreshActivityTime();
            RefreshShopItem();
            SetPersonTexuture();
            RefreshDesLabel();
        }

        void RefreshActivityTime()
        {
            _currentTimeLabel.gameObject.SetActive(false);
            _timeLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// The label is hidden first and shown again only when the definition has a non-empty
        /// description, so an earlier activity's text never remains visible.
        /// </summary>
        void RefreshDesLabel()
        {
            _desLabel.gameObject.SetActive(false);

            if (!string.IsNullOrEmpty(_curActivityInfo.definition.des))
            {
                _desLabel.gameObject.SetActive(true);
                _desLabel.text = _curActivityInfo.definition.des;
            }
        }

        void OnGetActivityAwardEvent(uint id, uint subId, string type)
        {
             
        }

        /// <summary>
        /// Entries are gathered in two passes: children of the current activity whose id matches
        /// it, then children of the activities listed in relationInfo's relationIds. In both passes
        /// an entry is skipped when its vipLimitShow value is greater than the player's VIP level.
        /// Example: vipLimitShow "5" at VIP 3 is hidden; a value that does not parse as an int
        /// never hides the entry.
        /// </summary>
        public void RefreshShopItem()
        {
            if (_curActivityInfo == null)
            {
                return;
            }
            List<HotfixCurrencyLoopBaseInfo> dataList = new List<HotfixCurrencyLoopBaseInfo>();

            //本身商品添加
            for (int i = 0; i < _curActivityInfo.definition.childList.Count; i++)
            {
                ActivityShopDefinition def = _curActivityInfo.definition.childList[i] as ActivityShopDefinition;

                if (def!=null && def.id == _curActivityInfo.id)
                {
                    //vip等级是否满足
                    int vipLimitShow;
                    if (def.passHotData.ContainsKey("vipLimitShow") && int.TryParse(def.passHotData["vipLimitShow"],out vipLimitShow) && vipLimitShow> UserManager.vipLevel)
                    {
                        continue;
                    }

                    ActivityShopItemInfo info = new ActivityShopItemInfo();
                    info.activityInfo = _curActivityInfo;
                    info.activityDef = def;
                    var baseInfo = new HotfixCurrencyLoopBaseInfo();
                    baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                    baseInfo.hotfixExtendedDict["info"] = info;
                    dataList.Add(baseInfo);
                }
            }

            //以关联来做组合足够
            ActivityInfo relationInfo = _curActivityInfo.relationInfo;
            if(relationInfo != null)
            {
                for(int i = 0;i < relationInfo.definition.relationIds.Length; i++)
                {
                    var link = ActivityManager.GetActivityInfo(relationInfo.definition.relationIds[i]);
                    // A related activity is included only when it uses the same panel name and is
                    // not the current activity itself, so the current activity's entries are not
                    // added twice.
                    if(link.definition.panelName == _curActivityInfo.definition.panelName && _curActivityInfo.id != link.id)
                    {
                        for (int j=0; j < link.definition.childList.Count; j++)
                        {
                            ActivityShopDefinition def = link.definition.childList[j] as ActivityShopDefinition;

                            if (def != null && def.id == link.id)
                            {
                                //vip等级是否满足
                                int vipLimitShow;
                                if (def.passHotData.ContainsKey("vipLimitShow") && int.TryParse(def.passHotData["vipLimitShow"],out vipLimitShow) && vipLimitShow> UserManager.vipLevel)
                                {
                                    continue;
                                }

                                ActivityShopItemInfo info = new ActivityShopItemInfo();
                                info.activityInfo = link;
                                info.activityDef = def;
                                var baseInfo = new HotfixCurrencyLoopBaseInfo();
                                baseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                                baseInfo.hotfixExtendedDict["info"] = info;
                                dataList.Add(baseInfo);
                            }
                        }
                    }
                }
            }

            // The list is sorted before it is handed to the scroll view, so sold-out entries
            // appear after the others.
            dataList.Sort(SortItem);
            _sv.Init(dataList);
        }

        /// <summary>
        /// An entry counts as sold out only when it is limited and has 0 or fewer times left.
        /// Sold-out entries go after the rest; two sold-out entries, or two available ones, compare
        /// as equal. Example: a limited left entry with 0 left against an unlimited right entry
        /// returns 1. List.Sort is not stable, so entries that compare equal can change order.
        /// </summary>
        public int SortItem(HotfixCurrencyLoopBaseInfo left, HotfixCurrencyLoopBaseInfo right)
        {
            bool leftHasLimit = false;
            bool rightHasLimit = false;

            ActivityShopItemInfo l = (ActivityShopItemInfo)left.hotfixExtendedDict["info"];
            ActivityShopItemInfo r = (ActivityShopItemInfo)right.hotfixExtendedDict["info"];

            var leftTimes = ActivityManager.GetAwardLeftTimes(l.activityInfo, l.activityDef, out leftHasLimit);
            var rightTimes = ActivityManager.GetAwardLeftTimes(r.activityInfo, r.activityDef, out rightHasLimit);

            if (rightHasLimit && rightTimes <= 0 && (!leftHasLimit || leftTimes > 0))
            {
                return -1;
            }
            else if (leftHasLimit && leftTimes <= 0 && (!rightHasLimit || rightTimes > 0))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }

        public override void OnDestory()
        {
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void Start()
        {
        }

        public override void OnEnable()
        {
            ActivityManager.OnGetActivityAwardEvent += OnGetActivityAwardEvent;
            UserManager.OnVipLevelChanged += OnVipLevelChanged;
        }

        public override void OnDisable()
        {
            if (_personTexture != null)
            {
                AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
            }
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            ActivityManager.OnGetActivityAwardEvent -= OnGetActivityAwardEvent;
            UserManager.OnVipLevelChanged -= OnVipLevelChanged;
        }

        /// <summary>
        /// The current activity's time description is written into the time label, which
        /// RefreshActivityTime keeps hidden.
        /// </summary>
        void SecondsInvoke()
        {
            string timeStr = string.Empty;
            ActivityManager.GetActivityTimeDes(out timeStr, _curActivityInfo);
            _timeLabel.text = timeStr;
        }

        /// <summary>
        /// The list is rebuilt because the vipLimitShow filter in RefreshShopItem depends on the
        /// player's VIP level.
        /// </summary>
        void OnVipLevelChanged(byte obj)
        {
            RefreshShopItem();
        }

        /// <summary>
        /// Any pending load is cancelled and the texture cleared before a new load starts, so a
        /// callback from an earlier request cannot put the wrong portrait on screen. With no
        /// "unitImgId" entry the texture stays empty.
        /// </summary>
        void SetPersonTexuture()
        {
            if (_curActivityInfo == null)
            {
                return;
            }
            if (_personTexture != null)
            {
                AssetManager.PreviewCancelLoad(OnPersonTextureComplete);
                _personTexture.mainTexture = null;
                string unitImgIdText;
                if (_curActivityInfo.definition.passHotData.TryGetValue("unitImgId", out unitImgIdText))
                {
                    uint unitImgId = unitImgIdText.ToUInt32();
                    AssetManager.PreviewLoad("Preview/Activity", unitImgId, OnPersonTextureComplete, null, LangManager.systemLang, true);
                }
            }
        }

        /// <summary>
        /// This callback sets the loaded texture; SetPersonTexuture and OnDisable cancel it before
        /// it can arrive late.
        /// </summary>
        void OnPersonTextureComplete(Texture2D tex)
        {
            _personTexture.mainTexture = tex;
        }
    }
}

/*
 * Runs a treasure-hunt activity screen. Awake caches UI handles by hierarchy path and builds one
 * DragonPrizeMapItem per Map/Grid child. Init binds those items to the handler's per-activity data
 * and runs a full refresh. OnEnable and OnDisable attach and detach the button clicks, the handler
 * events and a once-per-second timer. Server results arrive through the handler's OnJoinActivity
 * event, and param 1 plays the reveal sequence for the cell reached, where each step runs on a
 * Tick coroutine that starts the next step as its completion callback. SetInOperation marks
 * ActivityManager and the data as busy while a step plays.
 */
using Qingame;
using Qingame.Sproto;
using Qingame.Utils;
using Maze;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.Loader;
using Dalnoro.App.Sound;
using Dalnoro.App.UI;
using Dalnoro.App.Utils;
using Dalnoro.Defined;
using Dalnoro.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;

namespace Dalnoro.Module
{
    //娣橀噾鍔ㄦ椿闈㈡澘
    class ActivityDragonPrizePanel : IGameHotFixActivityPanelInterface
    {
        private UILabel nextBtnLabel;
        private GameObject nextBtn;
        private GameObject helpBtn;
        private GameObject redPoint;
        private GameObject showBtn;
        /// <summary>
        /// The next three fields belong to the current-layer award slot: the icon root receives a
        /// pooled CommonIcon when an award is known, and the empty node is shown instead when none
        /// is.
        /// </summary>
        private GameObject curLayerAward;//褰撳墠灞傚浜庣殑濂栧姳
        private CommonIcon curLayerAwardIcon;
        private GameObject curLayerAwardIconRoot;    //寰呭垎閰嶇殑璧勬簮
        private GameObject curLayerAwardEmpty;    //濂栧姳涓虹┖鏃剁殑璧勬簮

        /// <summary>
        /// Added in Awake onto EndPointLabel/Texture, so the prefab does not need to carry an
        /// IconLoad; RefreshCurLayerAward loads the current layer definition's icon into it.
        /// </summary>
        private IconLoad curLayerExtIcon;

        /// <summary>
        /// Filled in Awake in sibling order; RefreshFragment shows the first N entries, so the
        /// child order of Fragment/Icon/Fragments sets the order in which pieces light up.
        /// </summary>
        private List<Transform> fragments = new List<Transform>();//纰庣墖瑙嗗浘list
        private UILabel endPointLabel;//缁堢偣鏂囨湰
        private UISlider endPointSlider;//缁堢偣杩涘害鏉?
        private UILabel freeLabel;//鍏嶈垂娆℃暟
        private UILabel _timeLabel;//鍓╀綑鏃堕棿
        private GameObject resourcesBarRoot;//鍙充笂瑙掕祫婧愬尯鍩?
        private ResourcesToolBar resourcesToolBar;
        private GameObject fragmentRoot;//纰庣墖鍖哄煙
        private UILabel fragmentLabel;//纰庣墖鏂囨湰
        private UILabel buffActiveLabel;
        private GameObject animFragmentRoot;
        private GameObject animPropertyRoot;
        private GameObject animPropertyBuff;
        private CommonIcon animPropertyIcon;
        private TweenPosition flyAnimTween;//椋炶鍔ㄧ敾
        private TweenScale scaleAnimTween;//缂╂斁鍔ㄧ敾
        /// <summary>
        /// Each coroutine handle is kept so that replaying the same animation can stop the earlier
        /// run before its callback fires, and so that OnDisable can stop it.
        /// </summary>
        private Coroutine animCor;//鍔ㄧ敾璁℃椂
        private Coroutine animScaleCor;//鍔ㄧ敾璁℃椂
        private GameObject effectCombine;//铻嶅悎绉壒鏁?
        private GameObject effectBubble;//姘旀场鐗瑰埆鏁瑰寳
        private Coroutine combineCor;
        private Coroutine bubbleCor;

        private float speed = 1;//绉诲姩閫熷害
        private int addSpeedLimit = 6;//涓嬩竴涓‖搴?鍊嶆暟
        private float mutiple = 2f;//鍔犻€熷姣旓紙鏆傛椂娌＄敤锛?

        private GameObject fish;//楸间綅缃笌璧板姩
        private bool Swimming = false;
        private int pathIndex;

        /// <summary>
        /// Index i pairs with data.MapInfoArr[i] in Init, and data.CurPos indexes this list in
        /// SetFishPos, so the Grid child order must match the data's map order.
        /// </summary>
        private List<DragonPrizeMapItem> mapItemList = new List<DragonPrizeMapItem>();//浣嶇疆鍒楄〃
        private AcivityDragonPrizeData data;//鍙傝€冩暟鎹?
        private ActivityDragonPrizeMainDefinition mainDef;//榫欎箣瀹濅富瀹氫箟

        //鎿嶄綔澶勭悊鍣?
        private AcivityDragonPrizeHandler handler
        {
            // Read from the shared static manager on every access rather than cached, so the panel
            // always uses whatever handler HotfixActivityManager currently holds.
            get { return HotfixActivityManager.activityDragonPrizeHandler; }
        }

        //閰嶇疆缁勪欢
        public override void Awake()
        {
            //鐣岄潰鍙ユ焺鑾峰彇
            nextBtn = transform.Find("NextBtn").gameObject;
            // Every lookup here uses a fixed path under this panel; if a child is renamed or
            // moved, Find returns null and the following .gameObject or GetComponent call throws,
            // which stops Awake before the later handles are cached.
            nextBtnLabel = transform.Find("NextBtn/Label").GetComponent<UILabel>();

            helpBtn = transform.Find("HelpButton").gameObject;

            fragmentRoot = transform.Find("Fragment").gameObject;

            redPoint = transform.Find("NextBtn/RedPoint").gameObject;

            showBtn = transform.Find("ShowBtn").gameObject;
            curLayerAward = transform.Find("CurLayerAward").gameObject;
            curLayerAwardIconRoot = transform.Find("CurLayerAward/Icon").gameObject;
            curLayerAwardEmpty = transform.Find("CurLayerAward/Empty").gameObject;

            // The fragment children are collected once here; RefreshFragment and the fragment
            // count label rely on this list staying in this order.
            Transform fragmentTransRoot = transform.Find("Fragment/Icon/Fragments");
            for (int i = 0; i < fragmentTransRoot.childCount; i++)
            {
                fragments.Add(fragmentTransRoot.GetChild(i));
            }

            freeLabel = transform.Find("FreeTimes/TimesLabel").GetComponent<UILabel>();
            _timeLabel = transform.Find("TimeLabel").GetComponent<UILabel>();
            endPointLabel = transform.Find("EndPointLabel").GetComponent<UILabel>();
            endPointSlider = transform.Find("EndPointLabel/Slider").GetComponent<UISlider>();
            curLayerExtIcon = transform.Find("EndPointLabel/Texture").AddComponent<IconLoad>();
            fragmentLabel = transform.Find("Fragment/NumLabel").GetComponent<UILabel>();
            buffActiveLabel = transform.Find("Buff/ActiveLabel").GetComponent<UILabel>();

            // The FlyAnim node carries both tweens, so the flight and the scale animation move the
            // same object and reuse the same icon children.
            flyAnimTween = transform.Find("FlyAnim").GetComponent<TweenPosition>();
            scaleAnimTween = transform.Find("FlyAnim").GetComponent<TweenScale>();
            animFragmentRoot = transform.Find("FlyAnim/FragmentIcon").gameObject;
            animPropertyRoot = transform.Find("FlyAnim/ItemIcon").gameObject;
            animPropertyBuff = transform.Find("FlyAnim/ItemIcon/Buff").gameObject;

            effectBubble = transform.Find("BubbleEffect").gameObject;
            effectCombine = transform.Find("CombineEffect").gameObject;
            //鍦板浘鍒濆鍖?
            Transform itemRoot = transform.Find("Map/Grid");
            for (int i = 0; i < itemRoot.childCount; i++)
            {
                // hotfixName selects the DragonPrizeMapItem logic by type name, and InitAwake has
                // to run before item.panel is read; if the panel is not that type, the cast yields
                // null.
                HotfixItem item = itemRoot.GetChild(i).AddComponent<HotfixItem>();
                item.hotfixName = typeof(DragonPrizeMapItem).Name;
                item.InitAwake();
                mapItemList.Add(item.panel as DragonPrizeMapItem);
            }
          
            fish = transform.Find("FishTexture").gameObject;
            resourcesBarRoot = transform.Find("ResourcesBar").gameObject;
        }

        /// <summary>
        /// Shows the resource bar only when the definition lists titleItemId. Entries are paired by
        /// index with relationIds: entry i gets an add button that opens the exchange panel for
        /// related activity i, but only when that activity is a shop with children. Example: 3 bar
        /// items and 2 relation ids give Min(3,2)=2, so only the first two entries are checked.
        /// </summary>
        private void ResInit()
        {
            var trans = resourcesBarRoot.transform;
            if (trans != null)
            {
                if (activityInfo != null && activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
                {
                    trans.gameObject.SetActive(true);
                    trans.transform.localPosition = new Vector3(500f, 316f);
                    List<ResourcesBarItemInfo> totalInfoes = ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                    var info = new ResourcesToolBarInfo();
                    info.parent = trans.gameObject;
                    info.infoList = totalInfoes;
                    var relationArray = activityInfo.definition.relationIds;
                    if (relationArray != null)
                    {
                        // Taking the minimum keeps both arrays in range when their lengths differ.
                        int relationLength = Math.Min(totalInfoes.Count, relationArray.Length);
                        for (int i = 0; i < relationLength; i++)
                        {
                            var acInfo = ActivityManager.GetActivityInfo(relationArray[i]);
                            if (acInfo != null && acInfo.definition.type == "shop" &&
                                acInfo.definition.childList != null && acInfo.definition.childList.Count > 0)
                            {
                                // acInfo is declared inside the loop, so each closure captures its
                                // own related activity rather than the last one.
                                totalInfoes[i].addButtonBack = (id) =>
                                {
                                    UIManager.ShowModule(HotfixUIModuleName.ActivityShopResourcesExchangePanel, acInfo);
                                };
                            }
                        }
                    }
                    // The widget name is this object's name plus a suffix, and RefreshResourcesBar
                    // uses the same name.
                    UIManager.ShowWidget("ResourcesToolBar", this.gameObject.name + "ResourcesToolBar", info);
                }
                else
                {
                    trans.gameObject.SetActive(false);
                }
            }
        }

        //鍒濆鍖栫Щ闄?
        public override void Init(ActivityInfo info)
        {
            // Both lookups use activityInfo.id; the handler returns the existing data for that id
            // or creates it.
            data = handler.GetOrAddData(activityInfo.id);
            mainDef = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(activityInfo.id);
            // This loop assumes MapInfoArr has at least as many entries as there are grid
            // children.
            for (int i = 0; i < mapItemList.Count; i++)
            {
                mapItemList[i].Init(data.MapInfoArr[i], data);
            }
            // The fly icon is created once and reused by later Init calls and by every property or
            // scale animation.
            if (animPropertyIcon == null)
            {
                animPropertyIcon = AssetManager.AddUIComponent<CommonIcon>(animPropertyRoot);
                animPropertyIcon.SetSize(45, 45);
            }
            ResInit();
            InitRefreshUI();
        }

        /// <summary>
        /// Clears the busy lock, hides the fly node and both effects, snaps the fish to CurPos, and
        /// then redraws every section from data. Switching layers and resetting the list both go
        /// through here.
        /// </summary>
        private void InitRefreshUI()
        {
            SetInOperation(false);
            flyAnimTween.gameObject.SetActive(false);
            effectBubble.SetActive(false);
            effectCombine.SetActive(false);
            Swimming = false;
            SetFishPos();
            RefreshFree();
            RefreshBuff();
            RefreshRedPoint();
            RefreshFragment();
            RefreshItems();
            RefreshCurLayerAward();
            RefreshEndPointLabel();
            RefreshNextButton();
        }

        //鍒锋柊浣嶇疆淇℃伅
        private void RefreshItems()
        {
            for (int i = 0; i < mapItemList.Count; i++)
            {
                mapItemList[i].RefreshUI();
            }
        }

        /// <summary>
        /// Attaches BuyItem to the first bar entry whose itemId equals mainDef.buyAwardId. The
        /// first call creates the widget and caches the ResourcesToolBar found under the root;
        /// later calls re-Init that cached bar with the new info.
        /// </summary>
        private void RefreshResourcesBar()
        {
            if (activityInfo.definition.titleItemId != null && activityInfo.definition.titleItemId.Length > 0)
            {
                resourcesBarRoot.SetActive(true);
                resourcesBarRoot.transform.localPosition = new Vector3(403f, 316f);
                List<ResourcesBarItemInfo> totalInfoes = ComponentUtil.CreateResourceBar(activityInfo.definition.titleItemId);
                for (int i = 0;i < totalInfoes.Count; i++)
                {
                    if(totalInfoes[i].itemId == mainDef.buyAwardId)
                    {
                        totalInfoes[i].addButtonBack = BuyItem;
                        break;
                    }
                }
                ResourcesToolBarInfo info = new ResourcesToolBarInfo();
                info.parent = resourcesBarRoot.gameObject;
                info.infoList = totalInfoes;
                if(resourcesToolBar == null)
                {
                    UIManager.ShowWidget("ResourcesToolBar",this.gameObject.name + "ResourcesToolBar", info);
                    resourcesToolBar = resourcesBarRoot.GetComponentInChildren<ResourcesToolBar>();
                }
                else
                {
                    resourcesToolBar.Init(info);
                }
                return;
            }
            resourcesBarRoot.SetActive(false);
        }

        //鍒锋柊鍏嶈垂娆℃暟
        private void RefreshFree()
        {
            // Shows remaining over configured free tries; for example, 2 left out of 5 displays
            // "2/5".
            freeLabel.text = data.LeftFreeTimes.ToString() + "/" + mainDef.freeTimes;
        }

        //鍒锋柊buff鐘舵€?
        private void RefreshBuff()
        {
            // The two text keys go through LangDefined, so the label follows the data's Buff flag
            // in the current language.
            buffActiveLabel.text = LangDefined.GetText(data.Buff ? "已激活" : "未激活");
        }

        //鍒锋柊纰庣墖鏁伴噺
        private void RefreshFragment()
        {
            // ShowCollectAll holds the display at full while the combine animation is pending.
            // Example: pearlChipNeed 5 and Fragment 3 light the first 3 pieces and show "3/5";
            // with ShowCollectAll set, all 5 pieces and "5/5" are shown.
            int count = data.ShowCollectAll ? mainDef.pearlChipNeed : data.Fragment;
            for (int i = 0; i < fragments.Count; i++)
            {
                fragments[i].gameObject.SetActive(i < count);
            }
            fragmentLabel.text = string.Format(LangDefined.GetText("{0}/{1}"), count, mainDef.pearlChipNeed);
        }

        //鍒锋柊缁堢偣
        private void RefreshRedPoint()
        {
            // Walks childList in order and lights the red point at the first layer entry whose
            // award can be claimed. The walk stops at the first layer above CurLayer, so only
            // layers up to the current one are checked; this relies on layer entries appearing in
            // ascending order.
            bool hasRedPoint = false;
            for (int i = 0; i < activityInfo.definition.childList.Count; i++)
            {
                ActivityDragonPrizeDefinition def = activityInfo.definition.childList[i] as ActivityDragonPrizeDefinition;
                if (def.type == DragonPrizeHelper.Layer && data.CanGetAward(def.layer))
                {
                    hasRedPoint = true;
                    break;
                }
                else if (def.type == DragonPrizeHelper.Layer && def.layer > data.CurLayer)
                {
                    break;
                }
            }
            redPoint.SetActive(hasRedPoint);
        }

        //鍒锋柊缁堢偣鎻愮ず
        private void RefreshEndPointLabel()
        {
            // Counts walked cells, excluding the current one. The total is maxTimes of the first
            // weight row for this layer with weight2 > 0. Example: 4 walked cells give 3, and
            // maxTimes 10 gives "3/10" with the slider at 0.3. Once EndPos > 0 or the count
            // reaches the total, the label is clamped to "10/10".
            int count = 0;
            for (int i = 0; i < data.MapInfoArr.Length; i++)
            {
                if (data.MapInfoArr[i].Walked)
                {
                    count++;
                }
            }
            count--; //cur point no count
            int all = 0;
            List<ActivityDragonPrizeWeightDefinition> snakeMapWeightList = ActivityDragonPrizeDefined.GetInstance().GetWeightListByLayer(data.ActivityInfo.id, data.CurLayer);
            for (int i = 0; i < snakeMapWeightList.Count; i++)
            {
                if (snakeMapWeightList[i].weight2 > 0)
                {
                    all = snakeMapWeightList[i].maxTimes;
                    break;
                }
            }
            if (data.EndPos > 0 || count >= all)//缁堢偣浣嶇疆鍑虹幇
                count = all;
            endPointLabel.text = string.Format("{0}/{1}", count, all);
            endPointSlider.value = count / (float)all;
        }

        //鍒锋柊褰撳墠灞傚浜庣殑濂栧姳
        private void RefreshCurLayerAward()
        {
            // Finds the definition for CurLayer and loads its icon. A single award is always
            // shown. With several awards, the index comes from the claimed record first, then from
            // the player's saved choice, and a negative index means nothing is chosen yet.
            ActivityDragonPrizeDefinition curLayerCell = null;
            for (int i = 0; i < data.ActivityInfo.definition.childList.Count; i++)
            {
                ActivityDragonPrizeDefinition def = data.ActivityInfo.definition.childList[i] as ActivityDragonPrizeDefinition;
                if (def.type == DragonPrizeHelper.Layer && def.layer == data.CurLayer)
                {
                    curLayerCell = def;
                    curLayerExtIcon.Init(HotfixAssetChildPath.IconDragonPrize, def.icon);
                    break;
                }
            }
            bool hasAward = false;      //鏄惁鏈夊姳鍔?
            AwardInfoDefinition awardInfo = null;  //奖励信息
            if (curLayerCell != null && curLayerCell.awards != null)
            {
                if (curLayerCell.awards.Count == 1)
                {
                    hasAward = true;
                    awardInfo = curLayerCell.awards[0];
                }
                else if (curLayerCell.awards.Count > 1)
                {
                    int index = -1;
                    //瑕佸姞鍒ゆ柇 宸茬粡璧拌繃鐨勫眰鏁?褰撳墠闄愬畾濂栧姳鐨勭储寮曞€肩殑鎯呭喌涓嬩綔涓哄垽鏂?
                    int alreadyIndex;
                    if (data.IsGetedAward(data.CurLayer, out alreadyIndex))
                    {
                        hasAward = true;
                        index = alreadyIndex;
                    }
                    else
                    {
                        index = HotfixPlayerPrefsUtil.GetActivityDragonPrizeACurLayerAward(data.ActivityInfo.id, data.CurLayer);
                        if (index >= 0)
                        {
                            hasAward = true;
                        }
                        else
                        {
                            hasAward = false;
                        }
                    }
                    // An index past the end of the award list leaves awardInfo null, so the empty
                    // placeholder is shown.
                    if (index >= 0 && curLayerCell.awards.Count > index)
                    {
                        awardInfo = curLayerCell.awards[index];
                    }
                }
            }

            if (hasAward && awardInfo != null)
            {
                curLayerAwardEmpty.SetActive(false);
                if (curLayerAwardIcon == null)
                {
                    // A CommonIcon is taken from the shared icon pool only when an award must be
                    // drawn; the else branch returns it to the pool when the slot becomes empty.
                    curLayerAwardIcon = GameObjectPoolManager.iconCache.AddOrGetComponent(curLayerAwardIconRoot, curLayerAwardIcon);
                }
                UIUtil.UpdateIcon(curLayerAwardIcon, awardInfo.id, awardInfo.type, awardInfo.count, true, true, 0, curLayerAwardIcon.gameObject, Enums.TipsTriggerType.LONGCLICK_TRIGGER, 2);
            }
            else
            {
                curLayerAwardEmpty.SetActive(true);
                if (curLayerAwardIcon != null)
                {
                    GameObjectPoolManager.ManualDropToCache(curLayerAwardIcon);
                    curLayerAwardIcon = null;
                }
            }
        }

        //鍒锋柊涓嬩竴灞傛寜閽?
        private void RefreshNextButton()
        {
            // Gives three label states: not complete shows the view text, complete but unclaimed
            // shows the claim text, and complete and claimed shows the next-layer text. Whatever
            // the label says, the click opens the same floor panel.
            bool isComplete = data.IsComplete(data.CurLayer);
            bool hasAward;      //鏄惁鏈夊姳鍔?
            hasAward = data.IsGetedAward(data.CurLayer, out _);
            string des = string.Empty;

            if (isComplete)
            {
                des = hasAward ? LangDefined.GetText("前往下一层") : LangDefined.GetText("领 取");
            }
            else
            {
                des = LangDefined.GetText("查 看");
            }
            nextBtnLabel.text = des;
        }

        /// <summary>
        /// A reset of the activity list redraws the whole panel from the current data.
        /// </summary>
        public override void ActivityListInfoToReset()
        {
            InitRefreshUI();
        }

        public override void CompleteBg(GameObject go)
        {
        }

        public override void CompleteTitle(GameObject go)
        {
        }

        public override void OnDestory()
        {
        }

        /// <summary>
        /// Undoes every subscription made in OnEnable, so enabling again does not attach the
        /// handlers twice. It also stops all four animation coroutines and the second timer, and
        /// returns the pooled award icon.
        /// </summary>
        public override void OnDisable()
        {
            SoundManager.StopPanelAudio();
            UIEventListener.Get(nextBtn).onClick -= OnClickNextBtn;
            UIEventListener.Get(showBtn).onClick -= OnClickShowBtn;
            UIEventListener.Get(helpBtn).onClick -= OnClickHelptn;
            HotfixActivityManager.activityDragonPrizeHandler.OnJoinActivity -= ActivityManager_OnJoinActivityEvent;
            HotfixActivityManager.activityDragonPrizeHandler.OnSetLayerAward -= OnSetLayerAward;
            CloseCor(animCor);
            CloseCor(animScaleCor);
            CloseCor(combineCor);
            CloseCor(bubbleCor);
            Tick.RemoveSecondsInvoke(SecondsInvoke);
            if (curLayerAwardIcon != null)
            {
                GameObjectPoolManager.ManualDropToCache(curLayerAwardIcon);
                curLayerAwardIcon = null;
            }
        }

        /// <summary>
        /// Starts the looping background audio at volume 0.3 and attaches clicks, handler events
        /// and the second timer. OnDisable detaches each of these.
        /// </summary>
        public override void OnEnable()
        {
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonPrizeBg"), true, 0.3f);
            UIEventListener.Get(nextBtn).onClick += OnClickNextBtn;
            UIEventListener.Get(showBtn).onClick += OnClickShowBtn;
            UIEventListener.Get(helpBtn).onClick += OnClickHelptn;
            HotfixActivityManager.activityDragonPrizeHandler.OnJoinActivity += ActivityManager_OnJoinActivityEvent;
            Tick.AddSecondsInvoke(SecondsInvoke);
            HotfixActivityManager.activityDragonPrizeHandler.OnSetLayerAward += OnSetLayerAward;
        }

        public override void Start()
        {
        }

        //绉掔骇鍒锋柊
        private void SecondsInvoke()
        {
            string content = string.Empty;
            // Rebuilt every second from activityInfo, so the remaining-time label tracks the
            // activity's clock.
            ActivityManager.GetActivityTimeDes(out content, activityInfo, true);
            _timeLabel.text = content;
        }

        //鐐瑰嚮鐩告敾琛ㄥ浘鏍囩殑浜嬩欢
        private void OnClickNextBtn(GameObject go)
        {
            // The floor panel receives activityInfo; when it finishes a layer switch, the
            // handler's param 2 event hides it again.
            UIManager.ShowModule(HotfixUIModuleName.ActivityDragonPrizeFloorPanel, activityInfo);
        }

        //鐐瑰嚮鑳稿寘
        private void OnClickShowBtn(GameObject go)
        {
            // Sums claimed items per id, using the first award of each item's definition. Example:
            // GetedItems [7, 9, 7] where item 7 awards a count of 2 gives one entry for 7 with a
            // count of 4, plus one entry for 9.
            Dictionary<uint, AwardInfoDefinition> awardDict = new Dictionary<uint, AwardInfoDefinition>();
            for (int i = 0; i < data.GetedItems.Count; i++)
            {
                ActivityDragonPrizeDefinition def = handler.GetDef(activityInfo, data.GetedItems[i]);
                AwardInfoDefinition awardDef;
                if (!awardDict.TryGetValue(data.GetedItems[i], out awardDef))
                {
                    awardDef = new AwardInfoDefinition();
                    awardDict[data.GetedItems[i]] = awardDef;
                    awardDef.id = def.awards[0].id;
                    awardDef.type = def.awards[0].type;
                    awardDef.count = def.awards[0].count;
                }
                else
                {
                    awardDef.count += def.awards[0].count;
                }
            }
            ItemListInfo info = new ItemListInfo();
            info.title = LangDefined.GetText("口 袋");
            info.list = new List<AwardInfoDefinition>(awardDict.Values);
            UIManager.ShowModule(HotfixUIModuleName.ItemListPanel, info);
        }

        //鐐瑰嚮intro鎻忚堪
        private void OnClickHelptn(GameObject go)
        {            
            // Opens the shared description panel with the "DragonPrize" text definition.
            UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition("DragonPrize"));
        }

        //鐐瑰嚮娲诲姩濂栧姳閫氬敭鐨勫洖璋?
        private void BuyItem(uint id)
        {
            // The id passed in by the bar is ignored; the exchange panel receives the whole
            // activityInfo.
            UIManager.ShowModule(HotfixUIModuleName.ActivityDragonPrizeExchangePanel, activityInfo);
        }

        #region 闅忔満璧板姩 鐩墠娌＄敤

        /// <summary>
        /// 璁剧疆楸间綅缃紙閲嶇疆鍒版紨绀烘椿鍔ㄦ墦寮€鏃剁殑浣嶇疆锛?
        /// </summary>
        private void SetFishPos()
        {
            // data.CurPos is used directly as an index into mapItemList, so it must be less than
            // the grid child count.
            fish.transform.position = mapItemList[data.CurPos].transform.position;
        }

        /// <summary>
        /// 鑷姩绉诲姩
        /// </summary>
        public void FishStartSwim()
        {
            // Locks operations for 3 seconds and resets the path cursor to the start.
            SetInOperation(true, 3);
            Swimming = true;
            pathIndex = 0;
        }       

        #endregion

        //鍒拌揪濂栧姳浣嶇疆
        private void ArriveTarget()
        {
            // Builds a chain of callbacks. runComp plays the burst sound and the bubble effect at
            // the cell, and after 0.3 s plays the get sound and the cell's show animation, which
            // then calls showComp. showComp reacts to the cell type: an end cell opens an alert, a
            // property cell flies to the bag button, and a fragment or treasure cell flies to the
            // fragment bar and may start the combine sequence.
            RefreshEndPointLabel();
            ActivityDragonPrizeDefinition def = handler.GetDef(activityInfo, data.subid);
            if (def != null)
            {
                // The cell reached is the last point of data.path, found by position.
                var item = GetItem(data.path[data.path.Count - 1]);
                Action showComp = () =>
                {
                    // While a fragment completion is pending, the map is not redrawn here; the
                    // combine callback calls RefreshItems later, so the cell does not change
                    // early.
                    if (def.type != DragonPrizeHelper.EventFragment || !data.ShowCollectAll)
                    {
                        RefreshItems();
                    }
                    RefreshBuff();
                    if (def.type == DragonPrizeHelper.EventEnd)
                    {
                        AlertInfo info = new AlertInfo();
                        info.title = LangDefined.GetText("提示");
                        info.message = LangDefined.GetText("恭喜找到下一层宝藏的入口，可前往下一层探索");
                        UIManager.ShowAlert("DefaultAlertPanel", info);
                    }
                    else if (DragonPrizeHelper.IsProperty(def.type))
                    {
                        PropertyFlyAnim(def.awards[0].id, def.awards[0].type, def.awards[0].count, 45, 45, item.transform.localPosition);
                    }
                    else if (def.type == DragonPrizeHelper.EventFragment || def.type == DragonPrizeHelper.Treasure)
                    {
                        int index;
                        if (!data.ShowCollectAll)
                        {
                            // FragmentFlyAnim shows child index-1, so Fragment 3 flies piece 2,
                            // the one just gained; a completed set flies piece pearlChipNeed-1.
                            index = data.Fragment;
                        }
                        else
                        {
                            index = mainDef.pearlChipNeed;
                        }
                        Action complete = () =>
                        {
                            if (data.ShowCollectAll)
                            {
                                // The flag is cleared before RefreshFragment below runs. The
                                // combine effect is asynchronous, so the bar falls back to
                                // data.Fragment as soon as the effect starts, and the pearl, scale
                                // and bag flight follow 1.2 s later.
                                data.ShowCollectAll = false;
                                Action comboEffectComp = () =>
                                {
                                    item.ShowPearl();
                                    RefreshItems();
                                    Action scaleComp = () =>
                                    {
                                        PropertyFlyAnim(def.awards[0].id, def.awards[0].type, def.awards[0].count, 100, 100, Vector3.zero);
                                    };
                                    PlayScaleAnim(def.awards[0].id, def.awards[0].type, def.awards[0].count, scaleComp);
                                };
                                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonPrizeCombine"), false, 0.3f);
                                PlayCombineEffect(comboEffectComp);
                            }
                            RefreshFragment();
                        };
                        FragmentFlyAnim(index, item.transform.localPosition, complete);
                    }
                };
                Action runComp = () =>
                {
                    SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonPrizeBurst"), false, 0.3f);
                    PlayBubbleEffect(item.transform.position, () =>
                   {
                       SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonPrizeGet"), false, 0.3f);
                       item.StartShowAnim(showComp);
                   });
                    // SetBurst runs at once, while the bubble coroutine is still waiting its 0.3
                    // s.
                    item.SetBurst();
                };
                runComp();
            }
        }

        /// <summary>
        /// Ignores award choices for other activities. The data null check covers events that
        /// arrive before Init has bound data.
        /// </summary>
        private void OnSetLayerAward(uint id, int layer, int index)
        {
            if (data != null && id == data.ActivityInfo.id)
            {
                RefreshCurLayerAward();
            }
        }

        //濞变箰娲诲姩鍒锋柊
        private void ActivityManager_OnJoinActivityEvent(uint id, int? param1, int? param2, List<uint> joinResultList, int paramResult1)
        {
            // Results for other activities are dropped. A null param1 becomes 0 and falls through
            // to default.
            if (id == activityInfo.id)
            {
                int param = param1 ?? default(int);
                switch (param)
                {
                    case 1://鎶曢セ
                        // The free-try count updates before the reveal starts. Only an end-cell
                        // result, judged by the first entry of joinResultList, also refreshes the
                        // red point and button label.
                        RefreshFree();
                        ArriveTarget();
                        if (joinResultList == null || joinResultList.Count == 0)
                            break;
                        uint ret = joinResultList[0];
                        ActivityDragonPrizeDefinition def = handler.GetDef(activityInfo, ret);
                        if (def.type == DragonPrizeHelper.EventEnd)
                        {
                            RefreshRedPoint();
                            RefreshNextButton();
                        }
                        break;
                    case 2://鍒囨崲灞?
                        // A layer switch closes the floor panel and redraws everything for the new
                        // CurLayer.
                        UIManager.HideModule(HotfixUIModuleName.ActivityDragonPrizeFloorPanel);
                        InitRefreshUI();
                        break;
                    case 3://棰嗗彇濂栧姳
                        RefreshRedPoint();
                        RefreshCurLayerAward();
                        RefreshNextButton();
                        break;
                    case 4:
                        break;
                    default:
                        break;
                }
            }
        }

        //鑾峰彇浣嶇疆
        private DragonPrizeMapItem GetItem(Point position)
        {
            // Linear search by position with DragonPrizeHelper.Equal; it returns null when no cell
            // matches.
            DragonPrizeMapItem item = null;
            for (int i = 0; i < mapItemList.Count; i++)
            {
                if (DragonPrizeHelper.Equal(mapItemList[i].Position, position))
                {
                    item = mapItemList[i];
                    break;
                }
            }
            return item;
        }

        //灞炴€ч鍔ㄧ敾
        public void PropertyFlyAnim(uint id, byte type, int count, int x, int y, Vector3 from)
        {
            // Switches the fly node to the item icon, shows the buff badge when ShowDoubleItem is
            // set, and resizes to x by y (45 for a cell, 100 after a combine). It flies from the
            // given point to the bag button in root space and plays the bag sound on landing.
            animFragmentRoot.SetActive(false);
            animPropertyRoot.SetActive(true);
            animPropertyBuff.SetActive(data.ShowDoubleItem);
            animPropertyIcon.SetSize(x, y);
            UIUtil.UpdateIcon(animPropertyIcon, id, type, count, true, true, 0, null, Enums.TipsTriggerType.LONGCLICK_TRIGGER, 2);
            Action complete = () =>
            {
                SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonPrizeBag"), false, 0.3f);
            };
            PlayFlyAnim(from, UIManager.WorldToRootPoint(showBtn.transform.position), complete);
        }

        //纰庣墖椋炶鍔ㄧ敾
        public void FragmentFlyAnim(int fragmentIndex, Vector3 from, Action complete)
        {
            // Lights only the child at fragmentIndex-1, so an index of 0 or one above the child
            // count leaves no piece visible.
            animFragmentRoot.SetActive(true);
            animPropertyRoot.SetActive(false);
            for (int i = 0; i < animFragmentRoot.transform.childCount; i++)
            {
                bool on = i == (fragmentIndex - 1);
                animFragmentRoot.transform.GetChild(i).gameObject.SetActive(on);
            }
            PlayFlyAnim(from, UIManager.WorldToRootPoint(fragmentRoot.transform.position), complete);
        }

        //缂╂斁鍔ㄧ敾
        public void PlayScaleAnim(uint id, byte type, int count, Action complete = null)
        {
            // Any earlier scale run is stopped, so its callback never fires. The tween restarts
            // from local zero at 100 by 100.
            if (animScaleCor != null)
            {
                Tick.StopCoroutineInvoke(animScaleCor);
                animScaleCor = null;
            }
            animFragmentRoot.SetActive(false);
            animPropertyRoot.SetActive(true);
            animPropertyBuff.SetActive(data.ShowDoubleItem);
            scaleAnimTween.gameObject.SetActive(true);
            scaleAnimTween.transform.localPosition = Vector3.zero;
            scaleAnimTween.ResetToStart();
            scaleAnimTween.PlayForward();
            animPropertyIcon.SetSize(100, 100);
            UIUtil.UpdateIcon(animPropertyIcon, id, type, count, true, true, 0, null, Enums.TipsTriggerType.LONGCLICK_TRIGGER, 2);
            animScaleCor = Tick.StartCoroutineInvoke(ScaleAnimCoroutine(complete));
        }

        private IEnumerator ScaleAnimCoroutine(Action callback = null)
        {
            // The lock is set for 1 s while the wait lasts the tween's own duration, so the two
            // lengths can differ.
            SetInOperation(true, 1);
            yield return new WaitForSeconds(scaleAnimTween.duration);
            SetInOperation(false, 1);
            if (callback != null)
                callback();
        }

        //椋炶鍔ㄧ敾
        public void PlayFlyAnim(Vector3 from, Vector3 to, Action complete = null)
        {
            // Starting a new flight stops the previous coroutine, so the earlier flight's
            // completion, for example the bag sound or the fragment refresh, is dropped.
            flyAnimTween.from = from;
            flyAnimTween.to = to;
            flyAnimTween.gameObject.SetActive(true);
            flyAnimTween.ResetToStart();
            flyAnimTween.PlayForward();
            if (animCor != null)
            {
                Tick.StopCoroutineInvoke(animCor);
                animCor = null;
            }
            animCor = Tick.StartCoroutineInvoke(FlyAnimCoroutine(complete));
        }

        private IEnumerator FlyAnimCoroutine(Action callback = null)
        {
            yield return new WaitForSeconds(flyAnimTween.duration);
            // The node is hidden only after the full tween duration.
            flyAnimTween.gameObject.SetActive(false);
            if (callback != null)
                callback();
        }

        //姘旀场鐗瑰埆鏁?
        public void PlayBubbleEffect(Vector3 pos, Action complete)
        {
            // z is forced to 0. Toggling the object off and on restarts the effect even when it is
            // already showing.
            effectBubble.transform.position = new Vector3(pos.x, pos.y, 0);
            effectBubble.SetActive(false);
            effectBubble.SetActive(true);
            if (bubbleCor != null)
            {
                // Stopping the earlier run discards its callback, so only the latest reveal
                // continues to the show animation.
                Tick.StopCoroutineInvoke(bubbleCor);
            }
            bubbleCor = Tick.StartCoroutineInvoke(BubleEffectCoroutine(complete));
        }

        private IEnumerator BubleEffectCoroutine(Action callback = null)
        {
            SetInOperation(true, 1);
            // A fixed 0.3 s wait, not tied to the effect's real length, decides when the cell's
            // show animation begins.
            yield return new WaitForSeconds(0.3f);
            SetInOperation(false, 1);
            if (callback != null)
                callback();
        }

        //铻嶅悎鐗规晥
        public void PlayCombineEffect(Action complete)
        {
            // Toggling the object off and on restarts the combine effect from its beginning.
            effectCombine.SetActive(false);
            effectCombine.SetActive(true);
            if (combineCor != null)
            {
                Tick.StopCoroutineInvoke(combineCor);
            }
            combineCor = Tick.StartCoroutineInvoke(CombineEffectCoroutine(complete));
        }

        private IEnumerator CombineEffectCoroutine(Action callback = null)
        {
            SetInOperation(true, 1);
            // A fixed 1.2 s wait, after which the effect is hidden and the pearl and scale steps
            // run.
            yield return new WaitForSeconds(1.2f);
            SetInOperation(false, 1);
            effectCombine.SetActive(false);
            if (callback != null)
                callback();
        }

        /// <summary>
        /// Takes the handle by value, so the caller's field keeps its old reference after the
        /// coroutine is stopped.
        /// </summary>
        private void CloseCor(Coroutine cor)
        {
            if (cor != null)
            {
                Tick.StopCoroutineInvoke(cor);
            }
        }

        /// <summary>
        /// Sends the same flag and duration to both ActivityManager and the activity data, so both
        /// busy checks stay in step.
        /// </summary>
        private void SetInOperation(bool flag = true, int seconds = 1)
        {
            ActivityManager.SetOperation(flag, seconds);
            data.SetOperation(flag, seconds);
        }
    }
}

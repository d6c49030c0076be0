/*
 * Runs one clickable cell of the dragon treasure map, showing its explored state and content from
 * a MapNodeInfo and the shared activity data. Init stores both and calls RefreshUI, which shows at
 * most one icon: the pearl, an event icon, or a special award item. A click checks the busy flag
 * and the free or bought turns. It then asks the activity handler to move, resets data.path to
 * this point, and sends an explore request. StartShowAnim reveals the node's content with a scale
 * tween, and a coroutine calls the caller's completion after the tween's duration.
 */
using System.Collections;
using UnityEngine;
using Qingame.Utils;
using Dalnoro.Defined;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.App.Activity;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.App.Sound;
using Dalnoro.Enums;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class DragonPrizeMapItem : IGameHotFixItemInterface
    {
        private AcivityDragonPrizeData.MapNodeInfo nodeInfo;
        private AcivityDragonPrizeData data;
        /// <summary>
        /// Computed from nodeInfo.Pos on every read. It is (-1,-1) when Pos is outside the grid.
        /// </summary>
        public Maze.Point Position { get { return DragonPrizeHelper.PosToPoint(nodeInfo.Pos); } }
        TweenScale tweenScale;
        Coroutine animCor;
        private TextureMount textureMount;
        //定义
        GameObject explored;
        GameObject unexplored;

        IconLoad eventIcon;

        GameObject itemRoot;
        CommonIcon itemIcon;
        GameObject itemBuff;

        /// <summary>
        /// Read from HotfixActivityManager on each access instead of being cached.
        /// </summary>
        private AcivityDragonPrizeHandler handler => HotfixActivityManager.activityDragonPrizeHandler;

        public override void Awake()
        {
            explored = transform.Find("Status/Explored").gameObject;
            unexplored = transform.Find("Status/UnExplored").gameObject;
            // Awake adds the IconLoad component here, so each cell gets one per Awake call.
            eventIcon = transform.Find("Icon/EventIcon").AddComponent<IconLoad>();
            itemRoot = transform.Find("Icon/ItemIcon").gameObject;
            itemBuff = transform.Find("Icon/ItemIcon/Buff").gameObject;
            tweenScale = transform.Find("Icon").GetComponent<TweenScale>();
            textureMount = transform.GetComponent<TextureMount>();
        }


        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="nodeinfo"></param>
        /// <param name="data"></param>
        public void Init(AcivityDragonPrizeData.MapNodeInfo nodeinfo, AcivityDragonPrizeData data)
        {
            nodeInfo = nodeinfo;
            this.data = data;
            RefreshUI();
        }

        /// <summary>
        /// 刷新UI
        /// </summary>
        public void RefreshUI()
        {
            var actityInfo = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(data.ActivityInfo.id);
            explored.SetActive(nodeInfo.Walked);
            unexplored.SetActive(!nodeInfo.Walked);
            // Jumps the icon to its final scale without animating, so a refresh never shows a
            // half-grown icon.
            tweenScale.ResetToEnd();
            // Both icons are hidden first, so each branch below shows at most one of them.
            itemRoot.gameObject.SetActive(false);
            eventIcon.gameObject.SetActive(false);
            // Once the fragment index reaches pearlChipNeed, the pearl is shown instead of any
            // other content. For example, with pearlChipNeed 5, a FragmentIndex of 5 shows the
            // pearl.
            if (nodeInfo.FragmentIndex >= actityInfo.pearlChipNeed) //拥有珍珠
            {
                eventIcon.gameObject.SetActive(true);
                eventIcon.GetComponent<UITexture>().mainTexture = textureMount.GetTexture(DragonPrizeHelper.Texture_Pearl);
                return;
            }
            // A SubId of 0 or less means the node has no content to show.
            if (nodeInfo.SubId > 0)
            {
                ActivityDragonPrizeDefinition subDef = handler.GetDef(data.ActivityInfo, (uint)nodeInfo.SubId);
                if (subDef != null)
                {
                    if (DragonPrizeHelper.IsEvent(subDef.type))
                    {
                        eventIcon.gameObject.SetActive(true);
                        if (subDef.type == DragonPrizeHelper.EventFragment)
                        {
                            // Fragment textures are looked up by the index as text, so
                            // FragmentIndex 3 uses the texture "3".
                            eventIcon.GetComponent<UITexture>().mainTexture = textureMount.GetTexture(nodeInfo.FragmentIndex.ToString());
                        }
                        else
                        {
                            eventIcon.Init(HotfixAssetChildPath.IconDragonPrize, subDef.icon);
                        }
                    }
                    else if (subDef.type == DragonPrizeHelper.SpecialAward)
                    {
                        if (!nodeInfo.Walked)
                        {
                            itemRoot.SetActive(true);
                            itemBuff.SetActive(false);
                            ShowItemIcon();
                            // Only the first award of the definition is displayed.
                            UIUtil.UpdateIcon(itemIcon, subDef.awards[0].id, subDef.awards[0].type, subDef.awards[0].count, true, true);
                        }
                    }
                }
            }
        }


        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            UIEventListener.Get(gameObject).onClick -= OnClick;
        }

        public override void OnEnable()
        {
            // Subscribed on enable and removed on disable, so a hidden cell ignores clicks and
            // re-enabling never adds a second handler.
            UIEventListener.Get(gameObject).onClick += OnClick;
        }

        public override void Start()
        {
        }

        void OnClick(GameObject go)
        {
            SoundManager.PlayPanelAudio(AssetManager.GetUIBaseAudioClip("DragonPrizeClick"), false, 0.3f);
            // While data.isOperation is set, clicks only show a tip.
            if (data.isOperation)
            {
                UIManager.ShowFloatTips(string.Format(LangDefined.GetText("稍后再操作")), 1);
                return;
            }
            //可到达目的地
            if (nodeInfo.CanBeTarget)
            {
                var actityInfo = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(data.ActivityInfo.id);
                // A move needs a free turn left or at least one buyAwardId item. Otherwise the tip
                // names the missing item.
                if (data.LeftFreeTimes <= 0 && ItemManager.GetItemCount(actityInfo.buyAwardId) <= 0)
                {
                    UIManager.ShowFloatTips(string.Format(LangDefined.GetText("{0}不足"), ItemDefined.GetInstance().GetItemName(actityInfo.buyAwardId)), 1);
                    return;
                }
                var actHandler = handler.GetOrAddData(data.ActivityInfo.id);
                //尝试走过去
                if (actHandler.TryMoveTo(DragonPrizeHelper.PosToPoint(nodeInfo.Pos)))
                {
                    data.path.Clear();
                    //加入一个点
                    data.path.Add(Position);
                    //开始走
                    PropertyManager.OpenGet();
                    // The position is sent 1-based, so node Pos 0 is sent as 1.
                    HotfixActivityManager.ReqJoinActivity(data.ActivityInfo.id, 0, DragonPrizeHelper.Req_Explore, nodeInfo.Pos + 1);
                }
            }
        }

        /// <summary>
        /// 抛骰子事件结束后开启动画
        /// </summary>
        public void StartShowAnim(System.Action complete)
        {
            // Unlike RefreshUI, SubId 0 is accepted here. With a negative SubId or no definition,
            // nothing animates and complete is never called.
            if (nodeInfo.SubId >= 0)
            {
                ActivityDragonPrizeDefinition subDef = handler.GetDef(data.ActivityInfo, (uint)nodeInfo.SubId);
                if (subDef != null)
                {
                    // Events and treasure show the event icon, and items show the item icon with
                    // the buff marker set by data.ShowDoubleItem. Other types, such as Layer, keep
                    // their icons but still play the animation.
                    if (DragonPrizeHelper.IsEvent(subDef.type) || subDef.type == DragonPrizeHelper.Treasure)
                    {
                        eventIcon.gameObject.SetActive(true);
                        itemRoot.gameObject.SetActive(false);
                        if (subDef.type == DragonPrizeHelper.EventFragment)
                        {
                            eventIcon.GetComponent<UITexture>().mainTexture = textureMount.GetTexture(nodeInfo.FragmentIndex.ToString());
                        }
                        else
                        {
                            eventIcon.Init(HotfixAssetChildPath.IconDragonPrize, subDef.icon);
                        }
                    }

                    else if (DragonPrizeHelper.IsProperty(subDef.type))
                    {
                        eventIcon.gameObject.SetActive(false);
                        itemRoot.gameObject.SetActive(true);
                        itemBuff.SetActive(data.ShowDoubleItem);
                        ShowItemIcon();
                        UIUtil.UpdateIcon(itemIcon, subDef.awards[0].id, subDef.awards[0].type, subDef.awards[0].count, true, true);
                    }
                    tweenScale.ResetToStart();
                    tweenScale.PlayForward();
                    // Stopping an earlier coroutine means that call's complete callback never
                    // runs.
                    if (animCor != null)
                    {
                        Tick.StopCoroutineInvoke(animCor);
                    }
                    animCor = Tick.StartCoroutineInvoke(PlayAnim(subDef.type, complete));
                }
            }
        }

        public void SetBurst()
        {
            // Marks the cell explored without touching its icons.
            explored.SetActive(true);
            unexplored.SetActive(false);
        }

        /// <summary>
        /// 显示珍珠
        /// </summary>
        public void ShowPearl()
        {
            if (nodeInfo.SubId >= 0)
            {
                ActivityDragonPrizeDefinition subDef = handler.GetDef(data.ActivityInfo, (uint)nodeInfo.SubId);
                if (subDef != null)
                {
                    var actityInfo = ActivityDragonPrizeDefined.GetInstance().GetMainDefById(data.ActivityInfo.id);
                    // For a fragment node whose index has reached the requirement, the numbered
                    // fragment texture is replaced with the definition's icon.
                    if (subDef.type == DragonPrizeHelper.EventFragment && nodeInfo.FragmentIndex >= actityInfo.pearlChipNeed)
                    {
                        eventIcon.Init(HotfixAssetChildPath.IconDragonPrize, subDef.icon);
                    }

                }
            }
        }

        private void ShowItemIcon()
        {
            // The CommonIcon is created once at 45 by 45 and reused by later refreshes and
            // animations.
            if (itemIcon == null)
            {
                this.itemIcon = AssetManager.AddUIComponent<CommonIcon>(itemRoot);
                this.itemIcon.SetSize(45, 45);
            }
        }

        private IEnumerator PlayAnim(int type, System.Action complete)
        {
            // Waits out the scale tween, then hides item icons, so complete runs after the reveal.
            yield return new WaitForSeconds(tweenScale.duration);
            if (DragonPrizeHelper.IsProperty(type))
            {
                itemRoot.gameObject.SetActive(false);
            }
            complete?.Invoke();
        }


    }
}

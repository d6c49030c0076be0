/*
 * Patches the item-get window. Opening it writes the role id into an optional UidLabel child
 * anchored bottom-right, and closing it hands every shown item to NewItemGetAnimPanel. InitHeroGet
 * runs first: it collects unique, displayable hero cards, and if any exist it hides the panel's
 * children and opens HeroGetPanel; otherwise it calls OnHeroFristCardOverEvent directly. That
 * method re-enables the children, lays out hero entries before ordinary items in one grid,
 * staggers their fade-in, and sets _isCanFinish. Most state is read and written through reflection
 * on the panel's private fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Dalnoro;
using Dalnoro.Hotfix;
using wxb;
using Dalnoro.Module;
using Dalnoro.App.UI;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// 物品获得窗口
    /// </summary>
    [AutoInitAndRelease]
    [ReplaceType(typeof(ItemGetPanel))]
    class HotItemGetPanel 
    {
        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_OnClose;
        private static wxb.Hotfix __Hotfix_InitItemGet;

        #region
        // 打开界面
        [ReplaceFunction]
        public static void Init(ItemGetPanel source, object obj = null, bool isResume = false)
        {
            __Hotfix_Init.Invoke(source, obj, isResume);

            //bgtab
            var bgTab = source.transform.Find("UidLabel");
            // When the UidLabel child is absent, the original Init behaviour is left unchanged.
            if (bgTab != null)
            {
                bgTab.GetComponent<UILabel>().text = "UID " + UserManager.roleId.ToString();
                UIManager.SetAnchor(bgTab.gameObject, UIAdaptType.BottomRight, -80, 35, true, UIRect.AnchorUpdate.OnUpdate);

            }
        }
        
        
        

        [ReplaceFunction]
        private static void InitItemGet(ItemGetPanel panel)
        {
            // Re-activates every child first, undoing the deactivation InitHeroGet performs when
            // it switches to HeroGetPanel.
            NGUITools.SetActiveChildren(panel.gameObject, true);
            __Hotfix_InitItemGet.Invoke(panel);
        }

        [ReplaceFunction]
        private static void OnClose(ItemGetPanel panel, GameObject go)
        {
            // The original close runs first, then the animation panel receives one ItemGetAnimInfo
            // per entry of _list, in the same order.
            __Hotfix_OnClose.Invoke(panel, go);
            OpenGetItemAnimPanel(panel);
        }
        /// <summary>
        /// 打开获得动画界面
        /// </summary>
        /// <param name="panel"></param>
        private static void OpenGetItemAnimPanel(ItemGetPanel panel)
        {
            // Each entry copies only id, type and count; an empty _list still opens the module,
            // with an empty list.
            List<ItemGetInfo> _list = (List<ItemGetInfo>)panel.GetPrivateField("_list");
            List<ItemGetAnimInfo> animInfoList = new List<ItemGetAnimInfo>();
            for (int i = 0; i < _list.Count; i++)
            {
                animInfoList.Add(new ItemGetAnimInfo(_list[i].id, _list[i].type, _list[i].count));
            }

            UIManager.ShowModule("NewItemGetAnimPanel", animInfoList);
        }

        [ReplaceFunction]
        private static void OnHeroFristCardOverEvent(ItemGetPanel panel)
        {
            GameObject itemGameObjcet = panel.gameObject;
            GameObject itemImgTitle = panel.GetPrivateField("_itemImgTitle") as GameObject;
            GameObject heroImgTitle = panel.GetPrivateField("_heroImgTitle") as GameObject;
            UIGrid grid = panel.GetPrivateField("_grid") as UIGrid;
            List<ItemGetInfo> _heroGetList = panel.GetPrivateField("_heroGetList") as List<ItemGetInfo>;
            List<ItemGetInfo> _itemGetList = panel.GetPrivateField("_itemGetList") as List<ItemGetInfo>;
            UIScrollView scrollView = panel.GetPrivateField("_scrollView") as UIScrollView;
            List<ItemGetItem> _itemList = panel.GetPrivateField("_itemList") as List<ItemGetItem>;
            int viewCount = Convert.ToInt32(panel.GetPrivateField("_viewCount"));
            GameObject itemGameObject = panel.ItemGameObject;
            for (int i = 0; i < itemGameObjcet.transform.childCount; ++i)
            {
                itemGameObjcet.transform.GetChild(i).gameObject.SetActive(true);
            }
            itemImgTitle.SetActive(false);
            heroImgTitle.SetActive(true);
            // All grid children are hidden first so entries left over from an earlier, longer list
            // do not stay visible. Only the slots reused below are re-activated.
            NGUITools.SetActiveChildren(grid.gameObject, false);

            // When there are more heroes than _viewCount, the content is pinned to the top;
            // otherwise it is centred.
            if (_heroGetList.Count > viewCount)
            {
                scrollView.contentPivot = UIWidget.Pivot.Top;
            }
            else
            {
                scrollView.contentPivot = UIWidget.Pivot.Center;
            }
            //生成英雄物品
            for (int i = 0; i < _heroGetList.Count; i++)
            {
                ItemGetItem item = null;
                // _itemList is a pool. Slot i reuses an existing entry when one exists; otherwise
                // a copy of ItemGameObject is added under the grid and appended, so the pool only
                // grows.
                if (_itemList.Count <= i)
                {
                    item = NGUITools.AddChild(grid.gameObject, itemGameObject).GetComponent<ItemGetItem>();
                    _itemList.Add(item);
                }
                else
                {
                    item = _itemList[i];
                    item.gameObject.SetActive(true);
                }
                item.CallPublicMethod(typeof(ItemGetItem), "Init", _heroGetList[i]);
                // The delay grows by 0.1 s per entry, so the third hero starts at 0.2 s.
                item.PlayTweenAlpha(0.1f * i);
            }
            //生成物品
            int size = _heroGetList.Count;
            // Items are placed after the heroes, so the pool index and delay are offset by the
            // hero count. With 2 heroes, the first item uses slot 2 with a 0.2 s delay.
            for (int i = 0; i < _itemGetList.Count; i++)
            {
                ItemGetItem item = null;
                if (_itemList.Count <= i + size)
                {
                    item = NGUITools.AddChild(grid.gameObject, itemGameObject).GetComponent<ItemGetItem>();
                    _itemList.Add(item);
                }
                else
                {
                    item = _itemList[i + size];
                    item.gameObject.SetActive(true);
                }
                item.CallPublicMethod(typeof(ItemGetItem), "Init", _itemGetList[i]);
                item.PlayTweenAlpha(0.1f * (size + i));
            }
            grid.Reposition();
            scrollView.ResetPosition();
            // Finishing is allowed only after every hero and item entry has been laid out and the
            // grid repositioned.
            panel.SetPrivateField("_isCanFinish", true);
        }

        [ReplaceFunction]
        private static void InitHeroGet(ItemGetPanel panel)
        {
            List<ItemGetInfo> _itemGetList = panel.GetPrivateField("_itemGetList") as List<ItemGetInfo>;
            // With no ordinary items the panel may finish at once; otherwise _isCanFinish stays
            // false until OnHeroFristCardOverEvent sets it.
            panel.SetPrivateField("_isCanFinish", _itemGetList.Count == 0);
            //物品生成完以后再播放英雄碎片动画
            List<HeroInfo> _heroList = new List<HeroInfo>();
            List<ItemGetInfo> _heroGetList = panel.GetPrivateField("_heroGetList") as List<ItemGetInfo>;

            for (int i = 0; i < _heroGetList.Count; i++)
            {
                //增加兰德功能，审核开启时，拿到兰德英雄卡不显示获得卡牌界面
                if (HeroManager.IsAllowShowHeroGetByUnit(_heroGetList[i].id))
                {
                    //新增判断英雄本身是否重复出现，解决主界面翻牌获取英雄卡一直循环问题
                    if (_heroList.Count == 0 || _heroList.Find(x => x.unitId == _heroGetList[i].id) == null)
                    {
                        // Only unit ids not already collected are added, so ids 5, 5, 7 produce
                        // two cards.
                        _heroList.Add(HeroManager.GetInfo(_heroGetList[i].id));
                    }
                }
            }
            // When cards are shown, the method returns without calling OnHeroFristCardOverEvent,
            // so the item grid is not built here in that case.
            if (_heroList.Count > 0)
            {
                //卡牌界面在活动界面 主UI下面
                for (int i = 0; i < panel.gameObject.transform.childCount; i++)
                {
                    panel.gameObject.transform.GetChild(i).gameObject.SetActive(false);
                }
                UIManager.ShowModule("HeroGetPanel", _heroList);
                return;
            }

            panel.CallPrivateMethod("OnHeroFristCardOverEvent");
        }
        #endregion

    }
}

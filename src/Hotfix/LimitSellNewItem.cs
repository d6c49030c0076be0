/*
 * Replaces parts of the limited-sale item view. Awake updates the scroll view panel's order. Init
 * picks one of two name and background styles from HotActivityShopDefinition.GetShowGroup, writes
 * the localized description into it, then calls RefreshUI by reflection. RefreshLimit shows
 * remaining purchases against the limit and grays the pay button, and RefreshList rebuilds the
 * reward icons while reusing existing ones. OnJoinActivity ignores events for other sub-ids, and
 * OnItemClick resets the last-click time before the wrapped handler runs.
 */
using UnityEngine;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(LimitSellItem))]
    public class LimitSellNewItem
    {
        static wxb.Hotfix __Hotfix_Awake;
        static wxb.Hotfix __Hotfix_Init;
        static wxb.Hotfix __Hotfix_OnJoinActivity;
        static wxb.Hotfix __Hotfix_OnItemClick;

        [ReplaceFunction]   
        public static void Awake(LimitSellItem source)
        {
            __Hotfix_Awake.Invoke(source);

            UIUtil.UpdatePanelOrder(
                ((UIScrollView)source.GetPrivateField("_uiSv")).GetComponent<UIPanel>()
                , 1);
        }

        [ReplaceFunction]
        public static void Init(LimitSellItem source, ActivityShopItemInfo info)
        {
            __Hotfix_Init.Invoke(source, info);

            // Index 0 shows "Name" and "Bg (1)", and index 1 shows "Name2" and "Bg2". Any other
            // value hides all four objects and sets no label text.
            int index = HotActivityShopDefinition.GetShowGroup(info.activityDef);

            GameObject[] names = {
                source.transform.Find("Name").gameObject,
                source.transform.Find("Name2").gameObject
            };

            GameObject[] bgs = {
                source.transform.Find("Bg (1)").gameObject,
                source.transform.Find("Bg2").gameObject
            };

            for (int i = 0; i < names.Length; i++)
            {
                names[i].SetActive(i == index);
                bgs[i].SetActive(i == index);
                if (i == index)
                {
                    names[i].transform.Find("NameLabel").GetComponent<UILabel>().text =
                        LangDefined.GetText(info.activityDef.des);
                }
            }

            source.CallPublicMethod(typeof(LimitSellItem), "RefreshUI");
        }

        [ReplaceFunction]
        static void RefreshLimit(LimitSellItem source)
        {
            bool isLimitType = false;

            var _limitLabel = (UILabel)source.GetPrivateField("_limitLabel");
            var _payBtn = (GameObject)source.GetPrivateField("_payBtn");
            ActivityShopItemInfo _info = source.Info;

            // GetAwardLeftTimes reports through isLimitType whether the item has a purchase limit.
            // Without a limit the label is hidden, but the button still grays when the returned
            // count is 0 or less.
            int awardLeftTimes = ActivityManager.GetAwardLeftTimes(
                _info.activityInfo,
                _info.activityDef, out isLimitType);
            if (isLimitType)
            {
                _limitLabel.gameObject.SetActive(true);

                var limitNum = _info.activityDef.GetLimit();
                // Shows "left/limit" using the first limit value: 3 left of 5 gives "3/5" in the
                // first colour, while 0 left gives "0/5" in the second.
                if (awardLeftTimes > 0) _limitLabel.text = string.Format(LangDefined.GetText("[afff00]{0}[-]/{1}"), awardLeftTimes.ToString(), limitNum[0]);
                else _limitLabel.text = string.Format(LangDefined.GetText("[ffaf00]{0}[-]/{1}"), awardLeftTimes.ToString(), limitNum[0]);

            }
            else
            {
                _limitLabel.gameObject.SetActive(false);
            }

            _payBtn.GetComponent<UISprite>().SetGray(awardLeftTimes <= 0);
        }

        [ReplaceFunction]
        static void RefreshList(LimitSellItem source)
        {
            ActivityShopItemInfo _info = source.Info;
            var _iconList = (ListCache<CommonIcon>)source.GetPrivateField("_iconList");
            var _uiSv = (UIScrollView)source.GetPrivateField("_uiSv");
            var _iconGrid = (UIGrid)source.GetPrivateField("_iconGrid");

            System.Collections.Generic.List<AwardInfoDefinition> list;

            //物品、货币id列表
            if (_info.activityDef.awardId > 0)
            {
                // A positive awardId takes the rewards from the award table; otherwise the
                // definition's own getList is used.
                list = AwardDefined.GetInstance().
                    GetAwardDefinition(_info.activityDef.awardId).reward;
            }
            else
            {
                list = _info.activityDef.getList.list;
            }

            // If list is null, the grid is left with all children hidden and is not repositioned.
            NGUITools.SetActiveChildren(_iconGrid.gameObject, false);

            if (list != null)
            {
                int index = 0;
                for (int i = 0; i < list.Count; i++)
                {
                    var def = list[i];
                    // Type 5 entries are looked up as items and skipped when marked hideGet.
                    // Skipped entries do not advance index, so the icons shown stay contiguous.
                    if (def.type == 5)
                    {
                        var itemDef = ItemDefined.GetInstance().GetItemDefinition(def.id);
                        if (itemDef != null && itemDef.hideGet)
                            continue;
                    }

                    CommonIcon icon;

                    // Icons are reused by position, and a pooled one is added only when the list
                    // holds no icon at index yet, so _iconList only grows.
                    if (index >= _iconList.Count)
                    {
                        CommonIcon item = GameObjectPoolManager.iconCache.AddComponent(_iconGrid.gameObject);
                        _iconList.Add(item);
                    }

                    icon = _iconList[index];
                    // This runs on every refresh, so the component is added only when a reused
                    // icon does not have it yet.
                    if (icon.GetComponent<Mount.TwoDragScrollView>() == null)
                        icon.AddComponent<Mount.TwoDragScrollView>();
                    icon.isTrigger = true;
                    icon.SetSize(100, 100);
                    UIUtil.UpdateIconShow(icon, def.id, def.type, def.count, false, icon.gameObject, Enums.TipsTriggerType.TYPE8);
                    icon.SetGetNum(def.count);
                    index++;
                }
                _iconGrid.Reposition();
                _uiSv.ResetPosition();
            }
        }
        
        [ReplaceFunction]
        public static void OnJoinActivity(LimitSellItem source, uint id, uint subId, string type, int? param)
        {
            // The item reacts only to join events for its own activity sub-id.
            if (source.Info.activityDef.subId != subId)
                return;
            __Hotfix_OnJoinActivity.Invoke(source, id, subId, type, param);
        }

        [ReplaceFunction]
        public static void OnItemClick(LimitSellItem source, GameObject go)
        {
            // Set to DateTime.MinValue before the wrapped handler runs, so any check there against
            // the last click time sees the earliest possible value.
            source.SetPrivateField("_lastClickTime", System.DateTime.MinValue);
            __Hotfix_OnItemClick.Invoke(source, go);
        }
    }
}

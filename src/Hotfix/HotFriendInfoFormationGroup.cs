/*
 * Stands in for FriendInfoFormationGroup methods and lays out a formation of up to six hero icons:
 * two front slots and four back slots. Init fills empty icon slots from children named HeroN,
 * writes the icon size and hero list into the group's private fields through reflection and then
 * calls Refresh. Refresh places each hero by its cellIndex and sets up the icons. For groups
 * listed in allowClickHeros, it records each icon's hero in static dictionaries and hooks a click
 * that opens the hero panel. OnDisable and Clear remove those entries and unhook the clicks. All
 * groups share the three static collections, keyed by group or icon GameObject.
 */
using System;
using System.Collections.Generic;
using Dalnoro.App.Cache;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Module;
using wxb;

using UnityEngine;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(FriendInfoFormationGroup))]
    class HotFriendInfoFormationGroup
    {
        /// <summary>
        /// Groups whose icons may be clicked; Refresh checks membership, and any other code that
        /// adds or removes groups must do so before Refresh.
        /// </summary>
        public static List<FriendInfoFormationGroup> allowClickHeros = new List<FriendInfoFormationGroup>();
        /// <summary>
        /// Maps an icon GameObject to the hero it shows; OnClickIcon reads it, and OnDisable or
        /// Clear removes a group's entries.
        /// </summary>
        public static Dictionary<GameObject, HeroInfo> iconDic = new Dictionary<GameObject, HeroInfo>();
        /// <summary>
        /// Maps an icon GameObject to the full hero list it came from, which is passed to the hero
        /// panel along with the clicked hero.
        /// </summary>
        public static Dictionary<GameObject, List<HeroInfo>> iconHeroListDic = new Dictionary<GameObject, List<HeroInfo>>();

        private static wxb.Hotfix __Hotfix_Init;
        private static wxb.Hotfix __Hotfix_Refresh;
        private static wxb.Hotfix __Hotfix_OnDisable;
        private static wxb.Hotfix __Hotfix_Clear;

        [ReplaceFunction]
        static void Init(FriendInfoFormationGroup group, List<HeroInfo> heroInfoList, int iconSize = 86, int rank = -1)
        {
            // Sizes below 1000 become 100, including the default 86; larger values are divided by
            // 100, so 12000 gives 120 and 1050 gives 10.
            if (iconSize < 1000)
            {
                iconSize = 100;

            }
            else
            {
                iconSize = iconSize / 100;
            }
            var _fightHeroItemList = ClassPrivateTool.GetPrivateField(group, "_fightHeroItemList", null) as ListCache<CommonIcon>;
            var temp = _fightHeroItemList.GetList();
            for (int i = 0; i < temp.Count; i++)
            {
                // Only null slots are filled, from the child named "Hero" plus the slot index, so
                // slot 3 looks for "Hero3"; a missing child leaves the slot null.
                if (temp[i] == null)
                {
                    var trans = group.transform.Find("Hero" + i.ToString());
                    if (trans != null)
                    {
                        temp[i] = GameObjectPoolManager.iconCache.AddComponent(trans.gameObject);
                    }
                }
            }
            var _rankLabel = ClassPrivateTool.GetPrivateField(group, "_rankLabel", null) as UILabel;

            // Both fields must be written before Refresh is called, because Refresh reads them
            // back from the group.
            ClassPrivateTool.SetPrivateField(group, "_iconSize", iconSize, null);
            ClassPrivateTool.SetPrivateField(group, "_heroInfoList", heroInfoList,null);
            ClassPrivateTool.CallPrivateMethod(group, "Refresh", new object[0]);

            if (rank > 0 && _rankLabel != null)
            {
                _rankLabel.text = rank.ToString();
            }
        }

        [ReplaceFunction]
        static void Refresh(FriendInfoFormationGroup group)
        {
            var _fightHeroItemList =  ClassPrivateTool.GetPrivateField(group, "_fightHeroItemList", null) as ListCache<CommonIcon>;
            var _heroInfoList = ClassPrivateTool.GetPrivateField(group, "_heroInfoList", null) as List<HeroInfo>;
            var temp = _fightHeroItemList.GetList();
            for (int i = 0; i < temp.Count; i++)
            {
                if (temp[i] == null) continue;
                // Unhooks any earlier click first, so repeated Refresh calls do not attach
                // OnClickIcon twice.
                UIEventListener.Get(temp[i].gameObject).onClick -= OnClickIcon;
            }
            var _iconSize = (int)ClassPrivateTool.GetPrivateField(group, "_iconSize", null);
            if (_heroInfoList != null &&  _heroInfoList.Count > 0)
            {
                // _front and _back start as empty HeroInfo placeholders, so slots without a hero
                // fail the unitId check below and are hidden.
                var _list = new List<HeroInfo>();
                var _front = new List<HeroInfo>();
                for (int i = 0; i < 2; i++)
                {
                    var info = new HeroInfo();
                    _front.Add(info);
                }

                var _back = new List<HeroInfo>();
                for (int i = 0; i < 4; i++)
                {
                    var info = new HeroInfo();
                    _back.Add(info);
                }
             
                // Sorts a copy, so the caller's list keeps its order; heroes are placed in
                // ascending cellIndex.
                _list.AddRange(_heroInfoList);
                _list.Sort(HeroSort);
                foreach(var have in _list)
                {
                    // cellIndex 1 or 2 maps to front index 0 or 1, and 11 to 14 maps to back index
                    // 0 to 3. Any other value gives an index outside these lists and throws. If
                    // two heroes share a cell, the later one in the sorted list wins.
                    if(have.cellIndex<= 9)
                    {
                        var _index = have.cellIndex - 1;
                        _front[_index] = have;
                    }
                    else
                    {
                        var _index = have.cellIndex - 11;
                        _back[_index] = have;
                    }
                }
                for (int i = 0; i < 2; i++)
                {
                    if (temp[i] == null) continue;
                    // Front heroes use icon slots 0 and 1 only; unitId must be positive for the
                    // icon to show.
                    if (i < _front.Count && _front[i].unitId > 0)
                    {
                        temp[i].gameObject.SetActive(true);
                        var _item = temp[i];
                        _item.SetSize(_iconSize, _iconSize);
                        _item.Init(_front[i]);
                        _item.numLabel = _front[i].level.ToString();
                        if (allowClickHeros.Contains(group))
                        {
                            iconDic[_item.gameObject] = _front[i];
                            // Stores the unsorted list passed to Init, not the placed copy.
                            iconHeroListDic[_item.gameObject] = _heroInfoList;
                            // A hero with uid 0 is still recorded but gets no click handler and is
                            // not marked as a trigger.
                            if (_front[i].uid != 0)
                            {
                                UIEventListener.Get(_item.gameObject).onClick += OnClickIcon;
                                _item.isTrigger = true;
                            }
                        }
                    }
                    else
                    {
                        temp[i].gameObject.SetActive(false);
                    }
                }
                // Icon slot i shows back hero i-2, so slots 2 to 5 are used and any slot from 6 up
                // fails the count check and is hidden.
                for (int i = 2; i < temp.Count; i++)
                {
                    if (temp[i] == null) continue;
                    if (i - 2 < _back.Count && _back[i-2].unitId > 0)
                    {
                        var _item = temp[i];
                        _item.SetSize(_iconSize, _iconSize);
                        _item.Init(_back[i-2]);
                        _item.numLabel = _back[i-2].level.ToString();
                        temp[i].gameObject.SetActive(true);
                        if (allowClickHeros.Contains(group))
                        {
                            iconDic[_item.gameObject] = _back[i-2];
                            iconHeroListDic[_item.gameObject] = _heroInfoList;
                            if (_back[i - 2].uid != 0)
                            {
                                UIEventListener.Get(_item.gameObject).onClick += OnClickIcon;
                                _item.isTrigger = true;
                            }
                        }
                    }
                    else
                    {
                        temp[i].gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                // An empty or missing hero list hides every icon instead of laying out
                // placeholders.
                _fightHeroItemList.SetUnActive();
            }
        }

        static void OnClickIcon(GameObject icon)
        {          
            // Icons never recorded by Refresh, such as ones from groups without click permission,
            // are ignored.
            if (iconDic.ContainsKey(icon))
            {
                List<HeroInfo> _heroList = null;
                iconHeroListDic.TryGetValue(icon, out _heroList);              
                // A hero whose passHotData sets IsHideHero to "1" cannot be opened.
                if (iconDic[icon].passHotData.ContainsKey("IsHideHero")&& iconDic[icon].passHotData["IsHideHero"] == "1")
                    return;

                // Panel arguments are a byte 0, the clicked hero and its source list, which may be
                // null if only the first dictionary had the icon.
                UIManager.ShowModule("HeroMainPanel", new object[] { (byte)0, iconDic[icon], _heroList });
            }
        }

        /// <summary>
        /// Orders ascending by cellIndex, so front cells 1 to 2 come before back cells 11 to 14.
        /// </summary>
        static int HeroSort(HeroInfo a, HeroInfo b)
        {
            if (a.cellIndex > b.cellIndex)
            {
                return 1;
            }
            else if (a.cellIndex < b.cellIndex)
            {
                return -1;
            }
            return 0;
        }


        [ReplaceFunction]
        static void OnDisable(FriendInfoFormationGroup group)
        {
      
            var _fightHeroItemList = ClassPrivateTool.GetPrivateField(group, "_fightHeroItemList", null) as ListCache<CommonIcon>;
            var temp = _fightHeroItemList.GetList();
            for (int i = 0; i < temp.Count; i++)
            {
                if (temp[i] == null)
                {
                    continue;
                }
                // Entries are removed here because the dictionaries are static and would otherwise
                // keep this group's icons after it is disabled.
                if (iconDic.ContainsKey(temp[i].gameObject))
                {
                    iconDic.Remove(temp[i].gameObject);
                }
                if (iconHeroListDic.ContainsKey(temp[i].gameObject))
                {
                    iconHeroListDic.Remove(temp[i].gameObject);
                }
                UIEventListener.Get(_fightHeroItemList[i]).onClick -= OnClickIcon;
            }
            // Runs the cache's own disable step after the shared state is cleared.
            _fightHeroItemList.OnDisable();
        }


        /// <summary>
        /// Does the same cleanup as OnDisable but hides the icons instead of disabling the cache.
        /// </summary>
        [ReplaceFunction]
        public static void Clear(FriendInfoFormationGroup group)
        {
            var _fightHeroItemList = ClassPrivateTool.GetPrivateField(group, "_fightHeroItemList", null) as ListCache<CommonIcon>;
            var temp = _fightHeroItemList.GetList();
            for (int i = 0; i < temp.Count; i++)
            {
                if (temp[i] == null)
                {
                    continue;
                }
                if (iconDic.ContainsKey(temp[i].gameObject))
                {
                    iconDic.Remove(temp[i].gameObject);
                }
                if (iconHeroListDic.ContainsKey(temp[i].gameObject))
                {
                    iconHeroListDic.Remove(temp[i].gameObject);
                }
                UIEventListener.Get(_fightHeroItemList[i]).onClick -= OnClickIcon;
            }
            _fightHeroItemList.SetUnActive();
        }
    }
}

/*
 * Shows three groups of turntable prizes, lets the player pick up to a set number in each group,
 * and submits the picks. Init takes an ActivitySelectTurntableItemOpenParm, builds one item widget
 * per prize definition in each group through RefreshList, and hooks OnChoosedRefresh onto the
 * parm's refreshCallback. The panel and its items share that parm: items add or remove sub ids in
 * chooseSubId and then invoke the callback, which recounts the label of every group. The select
 * button submits only when the number of chosen ids equals the sum of the three group caps.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Cache;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    /// <summary>
    /// Carries the state shared by the panel and every item it creates; chooseSubId is the one
    /// mutable selection list that both read and write, and chooseCount1, chooseCount2 and
    /// chooseCount3 are the caps for type1List, type2List and type3List.
    /// </summary>
    public class ActivitySelectTurntableItemOpenParm
    {
        public ActivityInfo info;
        public List<uint> chooseSubId = new List<uint>();
        public List<ActivitySelectTurntableDefintion> type1List = new List<ActivitySelectTurntableDefintion>();
        public List<ActivitySelectTurntableDefintion> type2List = new List<ActivitySelectTurntableDefintion>();
        public List<ActivitySelectTurntableDefintion> type3List = new List<ActivitySelectTurntableDefintion>();
        public int chooseCount1;
        public int chooseCount2;
        public int chooseCount3;
        /// <summary>
        /// Items invoke this after each change to chooseSubId, and the panel subscribes to it in
        /// Init, so the labels follow every click.
        /// </summary>
        public System.Action refreshCallback;
    }
    public class ActivityTurntableSelectItemPanel : IGameHotFixPanelInterface
    {
        ActivitySelectTurntableItemOpenParm parm;
        UILabel _noHeroLabel;
        UILabel _selectNumLabel1;
        UILabel _selectNumLabel2;
        UILabel _selectNumLabel3;
        GameObject _selectButton;
        PrefabMount _prefabMount;

        /// <summary>
        /// One widget pool per group; RefreshList keeps these across Init calls and reuses the
        /// widgets by index.
        /// </summary>
        List<ActivityTurntableSelecttItemItem> itemList = new List<ActivityTurntableSelecttItemItem>();
        List<ActivityTurntableSelecttItemItem> itemList2 = new List<ActivityTurntableSelecttItemItem>();
        List<ActivityTurntableSelecttItemItem> itemList3 = new List<ActivityTurntableSelecttItemItem>();

        UITable _table;
        GameObject _prefabItem;
        UIGrid _list1;
        UIWidget bg1;
        UIWidget bg2;
        UIWidget bg3;
        UIGrid _list2;
        UIGrid _list3;
        UIScrollView _sv;
        public override void Awake()
        {
            maskClickClose = false;
            _prefabMount = GetComponent<PrefabMount>();

            // Every lookup below assumes the prefab's fixed hierarchy; a missing child makes Find
            // return null, and the GetComponent call on it then throws.
            _noHeroLabel = transform.Find("NoHeroLabel").GetComponent<UILabel>();
            _prefabMount = GetComponent<PrefabMount>();
            _prefabItem = _prefabMount.GetGameObject("ActivityTurntableSelecttItemItem");
            _selectButton = transform.Find("SelectButton").gameObject;
            _list1 = transform.Find("ScrollView/Table/Group1/Grid").GetComponent<UIGrid>();
            _list2 = transform.Find("ScrollView/Table/Group2/Grid").GetComponent<UIGrid>();
            _list3 = transform.Find("ScrollView/Table/Group3/Grid").GetComponent<UIGrid>();
            _sv = transform.Find("ScrollView").GetComponent<UIScrollView>();
            _table = transform.Find("ScrollView/Table").GetComponent<UITable>();
            bg1 = transform.Find("ScrollView/Table/Group1/Sprite").GetComponent<UIWidget>();
            bg2 = transform.Find("ScrollView/Table/Group2/Sprite").GetComponent<UIWidget>();
            bg3 = transform.Find("ScrollView/Table/Group3/Sprite").GetComponent<UIWidget>();
            _selectNumLabel1 = transform.Find("ScrollView/Table/Group1/Label").GetComponent<UILabel>();
            _selectNumLabel2 = transform.Find("ScrollView/Table/Group2/Label").GetComponent<UILabel>();
            _selectNumLabel3 = transform.Find("ScrollView/Table/Group3/Label").GetComponent<UILabel>();
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // obj must be the open parm; any other type leaves parm null, and the next line
            // throws.
            parm = obj as ActivitySelectTurntableItemOpenParm;


            // Removing before adding keeps exactly one subscription when Init runs again with the
            // same parm, so each click refreshes the labels once.
            parm.refreshCallback -= OnChoosedRefresh;
            parm.refreshCallback += OnChoosedRefresh;
            RefreshList(itemList, _list1, parm.type1List, parm, bg1);
            RefreshList(itemList2, _list2, parm.type2List, parm, bg2);
            RefreshList(itemList3, _list3, parm.type3List, parm, bg3);
            // The table is laid out only after all three grids and backgrounds have their final
            // size, and then the scroll view snaps back to its start.
            _table.Reposition();
            _sv.ResetPosition();

            // The labels are filled last so they reflect any ids already in chooseSubId when the
            // panel opens.
            OnChoosedRefresh();
        }

        /// <summary>
        /// For each group, counts how many of its definitions have their sub id in chooseSubId and
        /// shows that count against the group's cap. For example, with type1List sub ids 11, 12 and
        /// 13, chooseSubId holding 12 and 40, and chooseCount1 of 2, the first label gets 1 and 2.
        /// Ids that belong to no group are never counted.
        /// </summary>
        private void OnChoosedRefresh()
        {
            int chooseCount1 = 0;
            foreach (ActivitySelectTurntableDefintion def in parm.type1List)
            {
                if (parm.chooseSubId.Contains(def.subId))
                {
                    chooseCount1++;
                }
            }
            _selectNumLabel1.text = string.Format(LangDefined.GetText("终极大奖({0}/{1})"), chooseCount1, parm.chooseCount1);

            int chooseCount2 = 0;
            foreach (ActivitySelectTurntableDefintion def in parm.type2List)
            {
                if (parm.chooseSubId.Contains(def.subId))
                {
                    chooseCount2++;
                }
            }
            _selectNumLabel2.text = string.Format(LangDefined.GetText("次级大奖({0}/{1})"), chooseCount2, parm.chooseCount2);

            int chooseCount3 = 0;
            foreach (ActivitySelectTurntableDefintion def in parm.type3List)
            {
                if (parm.chooseSubId.Contains(def.subId))
                {
                    chooseCount3++;
                }
            }
            _selectNumLabel3.text = string.Format(LangDefined.GetText("普通大奖({0}/{1})"), chooseCount3, parm.chooseCount3);
        }

        /// <summary>
        /// Reuses existing item widgets and creates only the missing ones; surplus widgets from a
        /// longer earlier list are hidden.
        /// </summary>
        void RefreshList(List<ActivityTurntableSelecttItemItem> items, UIGrid grid, List<ActivitySelectTurntableDefintion> defs, ActivitySelectTurntableItemOpenParm parm, UIWidget bg)
        {
            for (int i = 0; i < defs.Count; i++)
            {
                ActivityTurntableSelecttItemItem item = null;
                if (items.Count > i)
                {
                    item = items[i];
                }
                else
                {
                    item = HotfixUIUtil.GetOrAddHotfixItemComponent<ActivityTurntableSelecttItemItem>(NGUITools.AddChild(grid.transform, _prefabItem).transform);
                    items.Add(item);
                }

                // A reused widget may have been hidden by an earlier, longer list, so each one is
                // activated before Init.
                item.gameObject.SetActive(true);
                item.Init(defs[i], parm);
            }
            for (int i = defs.Count; i < items.Count; i++)
            {
                items[i].gameObject.SetActive(false);
            }

            // The background grows by one cell per grid row beyond the first. With 7 definitions,
            // maxPerLine 4 and cellHeight 120, (6 / 4 + 1 - 1) is 1, giving 120 + 187 = 307. An
            // empty list gives -1 / 4 = 0 under integer division, so the height is 187. maxPerLine
            // must be nonzero.
            bg.height = ((defs.Count - 1) / grid.maxPerLine + 1 - 1) * (int)grid.cellHeight + 187;

            grid.Reposition();
        }

        public override void OnClose(GameObject button = null)
        {
        }

        public override void Start()
        {
        }

        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
            // Paired with OnEnable, so the click handler is attached once per enabled period.
            UIEventListener.Get(_selectButton).onClick -= OnSelectClick;
        }

        public override void OnEnable()
        {
            UIEventListener.Get(_selectButton).onClick += OnSelectClick;
        }

        private void OnSelectClick(GameObject go)
        {
            // Only the total is checked here; the per-group caps are enforced by the items' click
            // handler. With caps 1, 2 and 3, exactly 6 ids must be chosen.
            if (parm.chooseCount1 + parm.chooseCount2 + parm.chooseCount3 == parm.chooseSubId.Count)
            {
                // The panel is hidden first; then the choice is sent to the server and stored
                // locally under the activity id.
                UIManager.HideModule(typeof(ActivityTurntableSelectItemPanel).Name, true);
                HotfixActivityManager.activitySelectTurntableHandler.ReqSelectAward(parm.info, parm.chooseSubId);
                HotfixPlayerPrefsUtil.SetActivitySelectTableList(parm.info.id, parm.chooseSubId);
            }
            else
            {
                UIManager.ShowFloatTips(LangDefined.GetText("选择不符合条件"));
            }
        }
    }
}

/*
 * Takes over Awake, Init and list building for ActivityLimitSellPanel, and pools the panel's rows.
 * Awake finds the UI nodes, writes them into the panel's private fields by reflection, and stores
 * an ActivityLimitSellPanelEx for the panel in ExFields. That object holds the prefab, the divider
 * line, the hidden parking node and the grid. Init must follow Awake: it stores the activity, sets
 * the description, starts the per-second callback and calls RefreshList, which reads the same
 * ExFields entry.
 */
using wxb;
using Dalnoro.App.Activity;
using System;
using Dalnoro.App.UI;
using UnityEngine;
using Dalnoro.Mount;
using Dalnoro.Defined;
using System.Collections.Generic;
using System.Reflection;
using Dalnoro.App.Popup;
using Dalnoro.Enums;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(Module.ActivityLimitSellPanel))]
    internal class HotActivityLimitSellPanel
    {
        private static wxb.Hotfix __Hotfix_Awake;
        private static wxb.Hotfix __Hotfix_Init;

        /// <summary>
        /// Holds one extension object per panel, keyed by the panel instance; RefreshList reads it
        /// with the indexer, so calling it for a panel that has not been through Awake throws
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<Module.ActivityLimitSellPanel, ActivityLimitSellPanelEx> ExFields = new Dictionary<Module.ActivityLimitSellPanel, ActivityLimitSellPanelEx>();

        #region Init
        [ReplaceFunction]
        public static void Awake(Module.ActivityLimitSellPanel source)
        {
            source.BaseAwake();

            // Created before the ExFields[source] assignments below so they have an entry to fill;
            // a second Awake on the same panel replaces the entry, and with it its pool lists.
            ExFields[source] = new ActivityLimitSellPanelEx();
            Transform tabBar = source.transform.Find("TitleBg/TabBar");

            PrefabMount prefabMount = source.transform.GetComponent<PrefabMount>();
            UILabel _timeLabel = source.transform.Find("TimeLabel").GetComponent<UILabel>();
            UILabel _desLabel = source.transform.Find("DesLabel").GetComponent<UILabel>();

            // The strings must match the panel's private field names exactly, since
            // ClassPrivateTool sets them by name.
            ClassPrivateTool.SetPrivateField(source, "_tabBar", tabBar);
            ClassPrivateTool.SetPrivateField(source, "_prefabMount", prefabMount);
            ClassPrivateTool.SetPrivateField(source, "_timeLabel", _timeLabel);
            ClassPrivateTool.SetPrivateField(source, "_desLabel", _desLabel);

            _desLabel.gameObject.SetActive(false);



            // The UIPanel on this scroll view is passed to UIUtil.UpdatePanelOrder with 1 at the
            // end of Awake.
            UIScrollView scrollView = source.transform.Find("ScrollView").AddComponent<UIScrollView>();
            Transform endLabel = _timeLabel.transform.Find("EndLabel");
            if (endLabel != null)
            {
                endLabel.gameObject.SetActive(false);
            }

            ExFields[source].ItemPrefab = prefabMount.GetGameObject("LimitSellItem");
            ExFields[source].Line = source.transform.Find("HideNode/Line").gameObject;
            ExFields[source].HideNode = source.transform.Find("HideNode");
            ExFields[source].grid = source.transform.Find("ScrollView/Grid").GetComponent<UITable>();
            UIUtil.UpdatePanelOrder(scrollView.GetComponent<UIPanel>(), 1);
        }

        [ReplaceFunction]
        public static void Init(Module.ActivityLimitSellPanel source, ActivityInfo info)
        {
            source.BaseInit(info);

            ActivityInfo _activityInfo = info;
            ClassPrivateTool.SetPrivateField(source, "_activityInfo", _activityInfo);
            if (info != null)
            {
                (ClassPrivateTool.GetPrivateField(source, "_desLabel") as UILabel).text = Dalnoro.Defined.LangDefined.GetText(_activityInfo.definition.des);
            }

            // SecondsInvoke is called once right away, then bound as an Action on this panel for
            // Tick's per-second list; the remove before the add clears an earlier registration of
            // an equal delegate before it is added again.
            ClassPrivateTool.CallPrivateMethod(source, "SecondsInvoke");
            Action secInvoke = ClassPrivateTool.GetDelegate(typeof(Action), "SecondsInvoke", source.GetType(), source) as Action;
            Qingame.Utils.Tick.RemoveSecondsInvoke(secInvoke);
            Qingame.Utils.Tick.AddSecondsInvoke(secInvoke);

            RefreshList(source, info);
        }

        /// <summary>
        /// Rebuilds the grid from info.definition.childList. Only children that are
        /// ActivityShopDefinition with an id equal to info.id get an item, in list order, and a
        /// divider line goes in front of an item whenever its ShowGroup differs from that of the
        /// previous shown item. Example: shown groups 1,1,2,3 give item, item, line, item, line,
        /// item. info and its definition must be non-null.
        /// </summary>
        public static void RefreshList(Module.ActivityLimitSellPanel source,ActivityInfo info)
        {
            ExFields[source].RecycleAllItem();
            ExFields[source].RecycleAllLine();
            // Holds the ShowGroup of the last item shown; -1 means none yet, so no line is placed
            // before the first item.
            int it = -1;
            for (int i = 0; i < info.definition.childList.Count; i++)
            {
                var def = info.definition.childList[i] as ActivityShopDefinition;
                if (def == null)
                    continue;
                else if (def.id == info.id)
                {
                    Module.ActivityShopItemInfo _info = new Module.ActivityShopItemInfo();
                    _info.activityInfo = info;
                    _info.activityDef = def;

                    if (it != -1 && it != HotActivityShopDefinition.GetShowGroup(def))
                    {
                        ExFields[source].GetLine();
                    }
                    it = HotActivityShopDefinition.GetShowGroup(def);

                    ClassPrivateTool.CallPublicMethod(ExFields[source].GetItem(), typeof(Module.LimitSellItem), "Init", _info);

                }
            }
            // After the table lays out the items and lines, ResetPosition is called on a
            // UIScrollView of the ScrollView node.
            ExFields[source].grid.Reposition();
            source.transform.Find("ScrollView").AddComponent<UIScrollView>().ResetPosition();
        }
        #endregion
    }

    /// <summary>
    /// Pool for one panel: each row item and each divider line sits in either the used or the
    /// unused list. Used ones are children of grid and unused ones are parked under HideNode.
    /// ItemPrefab, Line, HideNode and grid must be set, as Awake does, before any method runs.
    /// </summary>
    public class ActivityLimitSellPanelEx
    {
        public GameObject ItemPrefab;
        public GameObject Line;
        public Transform HideNode;
        public UITable grid;

        // LimitSellItem 缓存
        public List<Module.LimitSellItem> useditems = new List<Module.LimitSellItem>();
        public List<Module.LimitSellItem> unUseditems = new List<Module.LimitSellItem>();
        public List<GameObject> unUsedLine = new List<GameObject>();
        public List<GameObject> usedLine = new List<GameObject>();

        /// <summary>
        /// 获取一个空闲的 LimitSellItem
        /// </summary>
        /// <returns>可用的ItemBase组件</returns>
        public Module.LimitSellItem GetItem()
        {
            Module.LimitSellItem item;
            // Reuse takes the item at the front of unUseditems; ItemPrefab is cloned under the
            // grid only when that list is empty.
            if (unUseditems.Count > 0)
            {
                item = unUseditems[0];
                item.transform.parent = grid.transform;
                unUseditems.Remove(item);
                useditems.Add(item);
                return item;
            }
            else
            {
                //限时商品
                GameObject go = UnityEngine.Object.Instantiate(ItemPrefab, grid.transform);

                Module.LimitSellItem baseItem = go.GetComponent<Module.LimitSellItem>();
                // If the prefab lacks the component it is added, so both branches return a
                // LimitSellItem.
                if (baseItem == null)
                {
                    baseItem = go.AddComponent<Module.LimitSellItem>();
                }
                useditems.Add(baseItem);
                return baseItem;
            }
        }

        /// <summary>
        /// 回收所有正在使用的ItemBase组件
        /// </summary>
        public void RecycleAllItem()
        {
            for (int i = useditems.Count - 1; i >= 0; i--)
            {
                Module.LimitSellItem temp = useditems[i];
                temp.transform.parent = HideNode;
                useditems.Remove(temp);
                unUseditems.Add(temp);
            }
        }

        public GameObject GetLine()
        {
            if (unUsedLine.Count > 0)
            {
                var line = unUsedLine[0];
                line.transform.parent = grid.transform;
                unUsedLine.Remove(line);
                usedLine.Add(line);
                return line;
            }
            else
            {
                GameObject go = UnityEngine.Object.Instantiate(Line, grid.transform);
                usedLine.Add(go);
                return go;
            }
        }

        public void RecycleAllLine()
        {
            for (int i = usedLine.Count - 1; i >= 0; i--)
            {
                var temp = usedLine[i];
                temp.transform.parent = HideNode;
                usedLine.Remove(temp);
                unUsedLine.Add(temp);
            }
        }
    }
}

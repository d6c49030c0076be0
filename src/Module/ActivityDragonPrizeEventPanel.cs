/*
 * Lists the event entries of a dragon prize activity, each with an icon, a name and a description.
 * Init filters the activity's child definitions through DragonPrizeHelper.IsEvent into infos.
 * Refresh then maps infos onto a pool of DragonPrizeEventItem instances that persists across Init
 * calls. The pool creates new items from the mounted prefab only when it runs short, and hides the
 * surplus.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityDragonPrizeEventPanel : IGameHotFixPanelInterface
    {
        /// <summary>
        /// Pooled item views; they are only ever added to, never removed, so the pool grows to the
        /// largest count of events shown.
        /// </summary>
        List<DragonPrizeEventItem> list = new List<DragonPrizeEventItem>();
        List<ActivityDragonPrizeDefinition> infos = new List<ActivityDragonPrizeDefinition>();

        UIScrollView sv;
        UIGrid grid;
        UnityEngine.GameObject prefab;

        public override void Awake()
        {
            prefab = gameObject.GetComponent<PrefabMount>().GetGameObject(typeof(DragonPrizeEventItem).Name);
            sv = transform.Find("Scroll View").GetComponent<UIScrollView>();
            grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();

            maskClickClose = false;
        }


        public override void Init(object obj = null, bool isResume = false)
        {
            // Any object that is not an ActivityInfo, including null, leaves infos empty, so
            // Refresh hides every pooled item.
            infos.Clear();
            var info = obj as ActivityInfo;
            if (info != null)
            {
                for (int i = 0; i < info.definition.childList.Count; i++)
                {
                    // Each child is cast with as and then dereferenced, so every child of the
                    // definition must be an ActivityDragonPrizeDefinition.
                    var def = info.definition.childList[i] as ActivityDragonPrizeDefinition;
                    if (DragonPrizeHelper.IsEvent(def.type))
                    {
                        infos.Add(def);
                    }
                }
            }
            Refresh();
        }

        private void Refresh()
        {
            int i = 0;
            // The loop counter i is declared outside the loop so the second loop continues from
            // the first unused pooled item.
            for (; i < infos.Count; i++)
            {
                DragonPrizeEventItem item = null;
                if (i < list.Count)
                {
                    item = list[i];
                }
                else
                {
                    // A new item is created under the grid from the prefab, and its hotfix panel
                    // is bound by the DragonPrizeEventItem type name; the resulting panel instance
                    // is what gets pooled.
                    HotfixItem hfItem = NGUITools.AddChild(grid.gameObject, prefab).GetComponent<HotfixItem>();
                    hfItem.InitWithHotfixName(typeof(DragonPrizeEventItem).Name);
                    item = hfItem.panel as DragonPrizeEventItem;
                    list.Add(item);
                }
                item.gameObject.SetActive(true);
                item.Init(infos[i]);
            }

            // Items beyond the current count are deactivated rather than destroyed, so they can be
            // reused on a later Refresh. For example, with 5 pooled items and 3 events, items 3
            // and 4 are hidden.
            for (; i < list.Count; i++)
            {
                list[i].gameObject.SetActive(false);
            }
            
            // The grid is repositioned before the scroll view is reset, so the reset uses the
            // layout of only the active items.
            grid.Reposition();
            sv.ResetPosition();
        }

        public override void OnClose(UnityEngine.GameObject button = null)
        {
        }

        public override void OnDestory()
        {

        }

        public override void OnDisable()
        {
           
        }

        public override void OnEnable()
        {
           
        }

        public override void Start()
        {
        }
    }

    /// <summary>
    /// One event row; Init must run after Awake has found the icon and labels. The name and
    /// description come through LangDefined.GetText as text keys.
    /// </summary>
    class DragonPrizeEventItem : IGameHotFixItemInterface
    {
        UILabel nameLabel;
        UILabel desLabel;

        IconLoad icon;


        public override void Awake()
        {
            var trans = gameObject.transform;
            icon = trans.Find("EventIcon").AddComponent<IconLoad>();
            nameLabel = trans.Find("NameLabel").GetComponent<UILabel>();
            desLabel = trans.Find("DesLabel").GetComponent<UILabel>();
        }

        
        public void Init(ActivityDragonPrizeDefinition def)
        {
            icon.Init(Enums.HotfixAssetChildPath.IconDragonPrize, def.icon);
            nameLabel.text = LangDefined.GetText(def.name);
            desLabel.text = LangDefined.GetText(def.des);
        }

 
        public override void OnDestory()
        {
        }

        public override void OnDisable()
        {
        }

        public override void OnEnable()
        {
          
        }

        public override void Start()
        {
        }
    }
}

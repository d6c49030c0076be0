/*
 * Shows the floors of a dragon prize activity in a loop scroll view that opens at the player's
 * current floor. Init collects the child definitions of type 9 into loop entries, each carrying
 * its definition under "Def" and the activity under "Info". The entries are passed to the scroll
 * view with the current layer as the starting index.
 */
using System.Collections.Generic;
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class ActivityDragonPrizeFloorPanel : IGameHotFixPanelInterface
    {
        List<HotfixCurrencyLoopBaseInfo> list = new List<HotfixCurrencyLoopBaseInfo>();
        HotfixCurrencyLoopScrollView sv;
        UIGrid grid;
        ActivityInfo activityInfo;

        public override void Awake()
        {
            var prefab = gameObject.GetComponent<PrefabMount>().GetGameObject(typeof(DragonPrizeFloorItem).Name);
            // The prefab gets a HotfixItem bound by name to DragonPrizeFloorItem, so each cell the
            // loop scroll view creates runs that item. The cell size is taken from the grid.
            prefab.AddComponent<HotfixItem>().hotfixName = typeof(DragonPrizeFloorItem).Name;
            sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            grid = transform.Find("Scroll View/Grid").GetComponent<UIGrid>();
            sv.ConfigScrollView(prefab, ArrangeDirection.LeftToRight, grid.cellWidth, grid.cellHeight, 0, 5, true);
        }

        
        public override void Init(object obj = null, bool isResume = false)
        {
            var curLayer = 0;

            var info = obj as ActivityInfo;
            if (info != null)
            {
                // The floor list is rebuilt only when the activity changes; reopening with the
                // same activity keeps it. Switching to a different activity clears the list
                // before its floors are added.
                if (info != activityInfo)
                {
                    activityInfo = info;
                    list.Clear();
                    for (int i = 0; i < info.definition.childList.Count; i++)
                    {
                        var def = info.definition.childList[i] as ActivityDragonPrizeDefinition;
                        if (def.type == 9)
                        {
                            var loopBaseInfo = new HotfixCurrencyLoopBaseInfo();
                            loopBaseInfo.hotfixExtendedDict = new Dictionary<string, object>();
                            loopBaseInfo.hotfixExtendedDict["Def"] = def;
                            loopBaseInfo.hotfixExtendedDict["Info"] = info;
                            list.Add(loopBaseInfo);
                        }
                    }
                }
                var data = HotfixActivityManager.activityDragonPrizeHandler.GetOrAddData(info.id);
                // CurLayer is converted to a zero-based index for the scroll view. For example,
                // CurLayer 3 opens at the third floor entry, index 2.
                curLayer = data.CurLayer - 1;
            }
            else
            {
                // With no ActivityInfo, the list is emptied and the view starts at index 0. The
                // stored activityInfo is kept.
                list.Clear();
            }

            sv.Init(list, curLayer, false);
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
}

/*
 * Lists arena stages in a recycled scroll view, one row per stage name with its time span. Awake
 * configures the scroll view with the item prefab and the grid's cell size. Init builds the row
 * data once and passes it to the view.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.App.UI;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.App.Arena;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    class TopArenaMatchesDesPanel : IGameHotFixPanelInterface
    {
        HotfixCurrencyLoopScrollView sv;
        List<HotfixCurrencyLoopBaseInfo> infoList;
        public override void Awake()
        {
            maskClickClose = false;
            sv = transform.Find("Scroll View").AddComponent<HotfixCurrencyLoopScrollView>();
            var itemObj = gameObject.GetComponent<PrefabMount>().GetGameObject("Item");
            // Rows are TopArenaMatchesDesItem instances, found by the class's type name.
            itemObj.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(TopArenaMatchesDesItem).Name;
            UIGrid grid = sv.transform.Find("Grid").GetComponent<UIGrid>();
            sv.ConfigScrollView(itemObj, ArrangeDirection.Down, grid.cellWidth, grid.cellHeight);
        }
        public override void Init(object obj = null, bool isResume = false)
        {
            string[] temStr = HotProjectDefined.topArena_stepName;
            if (temStr != null)
            {
                // The list is built on the first Init only and then reused, so the durations shown
                // are those computed on the first opening.
                if (infoList == null)
                {
                    infoList = new List<HotfixCurrencyLoopBaseInfo>();
                    // The last stage name gets no row, and name i is paired with step i + 1: with
                    // four names, the rows use names 0 to 2 and steps 1 to 3.
                    for (int i = 0; i < temStr.Length - 1; i++)
                    {
                        HotfixCurrencyLoopBaseInfo temInfo = new HotfixCurrencyLoopBaseInfo();
                        temInfo.hotfixExtendedDict = new Dictionary<string, object>();
                        temInfo.hotfixExtendedDict["Info"] = new string[] { temStr[i], HotfixArenaManager.topArenaHandler.GetDetailStepTimeDuration((TopArenaDetailStep)(i + 1)) };
                        infoList.Add(temInfo);
                    }
                }
                sv.Init(infoList, -1, false);
            }
        }

        public override void OnClose(GameObject button = null)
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

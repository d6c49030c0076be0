/*
 * A panel variant whose only change from its base is the scroll view setup: the inherited Awake
 * calls AwakeSv, and this override fills the loop scroll view with
 * ActivityPlayerReturnValueGiftbag2Item rows instead of the base row type.
 * PlayerReturnActivityButton implements the hotfix item lifecycle, and every hook has an empty
 * body.
 */
using UnityEngine;
using Dalnoro;
using Dalnoro.App.Loader;
using Dalnoro.App.UI;
using Dalnoro.UI;
using Dalnoro.Mount;
using Dalnoro.App.Cache;
using Dalnoro.Enums;
using Dalnoro.App.Util;
using Dalnoro.App.Activity;
using Dalnoro.App.Award;
using Dalnoro.App.Property;
using Dalnoro.Defined;
using Dalnoro.Utils;
using Dalnoro.App.User;
using Dalnoro.Hotfix;
using Dalnoro.App.Misc;

namespace Dalnoro.Module
{
    public class ActivityPlayerReturnValueGiftbag2Panel : ActivityPlayerReturnValueGiftbagPanel
    {
        protected override void AwakeSv()
        {
            _sv = transform.Find("ScrollView").AddComponent<HotfixCurrencyLoopScrollView>();
            UIGrid grid = transform.Find("ScrollView/Grid").GetComponent<UIGrid>();
            _sv.GetComponent<UIPanel>().addOrder = 2;
            // The row class name is used twice: as the key for fetching the prefab from the
            // PrefabMount, and as the hotfixName on the loop item component added to that prefab.
            // The grid's cell size and per-line count are then passed to the scroll view
            // unchanged.
            var prefab = _prefabMount.GetGameObject(typeof(ActivityPlayerReturnValueGiftbag2Item).Name);
            prefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ActivityPlayerReturnValueGiftbag2Item).Name;
            _sv.ConfigScrollView(prefab, ArrangeDirection.VERTICAL, grid.cellWidth, grid.cellHeight, 0, grid.maxPerLine);
        }
    }

    public class PlayerReturnActivityButton : IGameHotFixItemInterface
    {
        public override void Awake()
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

/*
 * Popup that lists items with an expiry time. Awake stops background clicks from closing it, and
 * sets up the row prefab so each loop item runs ItemExpirationTimeItem. It then sets up a vertical
 * scroll view with 360 by 100 cells. Init wraps each ItemInfo under the "info" key that the row
 * reads.
 */
using System.Collections.Generic;
using UnityEngine;
using Dalnoro.Hotfix;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.Mount;

namespace Dalnoro.Module
{
    public class ItemExpirationTimePanel : IGameHotFixPanelInterface
    {
        private HotfixCurrencyLoopScrollView _sv;

        public override void Awake()
        {
            maskClickClose = false; // 点击背景不关闭面板

            var itemPrefab = transform.GetComponent<PrefabMount>().GetGameObject("ItemExpirationTimeItem");
            if (itemPrefab.GetComponent<HotfixCurrencyLoopBaseItem>() == null)
            {
                itemPrefab.AddComponent<HotfixCurrencyLoopBaseItem>().hotfixName = typeof(ItemExpirationTimeItem).Name;
            }
            _sv = transform.Find("Scroll").AddComponent<HotfixCurrencyLoopScrollView>();
            _sv.isImmediately = true;
            _sv.immediatelyNum = 4;
            _sv.ConfigScrollView(itemPrefab, ArrangeDirection.Vertical, 360, 100);
        }

        public override void Init(object obj = null, bool isResume = false)
        {
            // Any argument that is not a List<ItemInfo> becomes null here, so the scroll view is
            // given an empty list and the earlier rows are cleared.
            var infos = obj as List<ItemInfo>;

            var loopInfos = new List<HotfixCurrencyLoopBaseInfo>();
            if (infos != null)
            {
                for (int i = 0; i < infos.Count; i++)
                {
                    var info = new HotfixCurrencyLoopBaseInfo();
                    info.hotfixExtendedDict = new System.Collections.Generic.Dictionary<string, object>();
                    info.hotfixExtendedDict["info"] = infos[i];
                    loopInfos.Add(info);
                }
            }
            _sv.Init(loopInfos);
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

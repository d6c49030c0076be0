/*
 * Group of week card mask items, one per child, numbered from 1 in child order. RefreshUI hides
 * every mask whose number appears in the handler's open-index list. Pressing a mask marks only
 * that mask's button as selected.
 */
namespace Dalnoro.Module {

    using System.Collections.Generic;
    using UnityEngine;
    using Dalnoro.App.Activity;
    using Dalnoro.App.UI;
    using Dalnoro.App.Util;
    using Dalnoro.Hotfix;

    internal class TangramWeekCardMaskGroup : IGameHotFixItemInterface {

        List<TangramWeekCardMaskItem> maskList = new List<TangramWeekCardMaskItem>();

        public override void Awake() {
            for (int i = 0; i < transform.childCount; i++) {
                var item = transform.GetChild(i).AddComponent<HotfixItem>().InitWithHotfixName("TangramWeekCardMaskItem").panel as TangramWeekCardMaskItem;
                maskList.Add(item);
            }
        }

        public void Init() {
            for(int i = 0; i < maskList.Count; i++) {
                // Numbers start at 1 to match the open-index list read in RefreshUI.
                maskList[i].Init(i + 1);
                maskList[i].gameObject.SetActive(true);
            }
            RefreshUI();
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            for (int i = 0; i < maskList.Count; i++) {
                UIEventListener.Get(maskList[i].gameObject).onPress -= OnPressItem;
            }
        }

        public override void OnEnable() {
            for (int i = 0; i < maskList.Count; i++) {
                UIEventListener.Get(maskList[i].gameObject).onPress += OnPressItem;
            }
        }

        public override void Start() {
        }

        public void RefreshUI() {
            // Every mask is shown first, so a mask that is no longer listed reappears. Each listed
            // number n then hides maskList[n - 1], so the numbers must lie between 1 and the mask
            // count.
            for(int i = 0; i < maskList.Count; i++) {
                maskList[i].gameObject.SetActive(true);
            }

            var handler = HotfixActivityManager.activityWeekCardHandler;
            if (handler.Info.hasOpenIndexList != null) {
                for(int i = 0; i < handler.Info.hasOpenIndexList.Count; i++) {
                    maskList[handler.Info.hasOpenIndexList[i] - 1].gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// A press selects the pressed mask and clears the rest. On release, flag is false, so
        /// every mask ends up cleared.
        /// </summary>
        void OnPressItem(GameObject go, bool flag) {
            for (int i = 0; i < maskList.Count; i++) {
                TangramWeekCardMaskItem item = maskList[i];
                if (item.gameObject == go) {
                    item.btn.selected = flag;
                } else {
                    item.btn.selected = false;
                }
            }
        }

    }
}

/*
 * Entrance button for the week card activity, driven by the shared week card handler. Init hides
 * the button when the handler has no data; otherwise it shows and draws it. While enabled, the
 * button redraws on every activity list update and on join events for the handler's own activity.
 * It shows the current card image when the week card is activated, and a lock otherwise.
 */
namespace Dalnoro.Module {

    using UnityEngine;
    using Dalnoro.App.Activity;
    using Dalnoro.App.Loader;
    using Dalnoro.Enums;
    using Dalnoro.Hotfix;

    internal class TangramWeekCardEntranceButton : IGameHotFixItemInterface {

        UIPreviewLoader iconLoader;
        UITexture iconBg;
        GameObject lockGo;

        /// <summary>
        /// Read from the manager on each access, so it always uses whatever handler the manager
        /// holds at that moment.
        /// </summary>
        ActivityWeekCardHandler handler => HotfixActivityManager.activityWeekCardHandler;

        public override void Awake() {
            iconLoader = transform.Find("Icon").AddComponent<UIPreviewLoader>();
            iconBg = transform.Find("IconBg").GetComponent<UITexture>();
            lockGo = transform.Find("Lock").gameObject;
        }

        public void Init() {
            if (!HotfixActivityManager.activityWeekCardHandler.isHaveData) {
                gameObject.SetActive(false);
                return;
            }
            gameObject.SetActive(true);
            RefreshButton();
        }

        public override void OnDestory() {
        }

        public override void OnDisable() {
            ActivityManager.OnGetActivityListInfo -= ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent -= ActivityManager_OnJoinActivityEvent;
        }

        public override void OnEnable() {
            ActivityManager.OnGetActivityListInfo += ActivityManager_OnGetActivityListInfo;
            ActivityManager.OnJoinActivityEvent += ActivityManager_OnJoinActivityEvent;
        }

        private void ActivityManager_OnJoinActivityEvent(uint id, uint subid, string type, int? param) {
            // Join events for any other activity are ignored.
            if (id == handler.Info.info.id) {
                RefreshButton();
            }
        }

        private void ActivityManager_OnGetActivityListInfo() {
            RefreshButton();
        }

        public override void Start() {
        }

        void RefreshButton() {
            if (handler.IsActivatedWeekCard) {
                iconLoader.gameObject.SetActive(true);
                iconLoader.Init(HotfixAssetChildPath.PreviewTangramWeek, handler.GetWeekCardImgId(handler.Info.curCardImgIndex));
                lockGo.SetActive(false);
            } else {
                lockGo.SetActive(true);
                iconLoader.gameObject.SetActive(false);
            }
        }
    }

}

/*
 * Handles one clickable cell in the week-card mask grid. Awake caches the cell's ToggleButton and
 * Init stores its index. While the cell is enabled, a click checks the shared week-card handler's
 * remaining open count and then sends a join request that carries that index.
 */
using Dalnoro.App.Activity;
using Dalnoro.App.UI;
using Dalnoro.Defined;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
namespace Dalnoro.Module {
	internal class TangramWeekCardMaskItem : IGameHotFixItemInterface {
		public ToggleButton btn;
		int index;
		ActivityWeekCardHandler handler {
			get {
				return HotfixActivityManager.activityWeekCardHandler;
			}
		}

		public override void Awake() {
			btn = gameObject.GetComponent<ToggleButton>();
		}

		public void Init(int index) {
			this.index = index;
		}


		public override void OnDestory() {
		}

		public override void OnDisable() {
			UIEventListener.Get(gameObject).onClick -= OnClick;
		}

		/// <summary>
		/// The click handler is added here and removed in OnDisable, so each enabled period has
		/// exactly one subscription.
		/// </summary>
		public override void OnEnable() {
			UIEventListener.Get(gameObject).onClick += OnClick;
		}

		public override void Start() {
		}

		private void OnClick(GameObject go) {
			// A count of zero or less shows a tip and sends no request.
			if (handler.Info.curLeftOpenNum <= 0) {
				UIManager.ShowFloatTips(LangDefined.GetText("剩余翻牌次数不足!"), 1);
				return;
			}
			// If Init was never called, index keeps the int default of 0.
			HotfixActivityManager.activityWeekCardHandler.ReqJoinActivity(handler.Info.info.id, 0, 2, index);
		}
	}
}

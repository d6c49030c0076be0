/*
 * Shows the week-card activity: remaining days and open count, the award icon, the current and
 * next card images, and the claim button. Awake finds the child widgets and creates the mask group
 * as a hotfix item. Init needs handler.Info to be non-null; it then runs RefreshUI, which redraws
 * the mask group, the info labels and the card images, and checks for the activation alert, in
 * that order. While the panel is enabled, activity-list events and join events for this activity
 * run RefreshUI again. lastState holds the activation state between refreshes.
 */
using Qingame.Sproto;
using Qingame.Utils;
using Dalnoro.App;
using Dalnoro.App.Activity;
using Dalnoro.App.Loader;
using Dalnoro.App.Property;
using Dalnoro.App.UI;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;
using UnityEngine;
namespace Dalnoro.Module {
	public class TangramWeekCardPanel : IGameHotFixPanelInterface {
		UISprite awardBtn;
		UILabel leftDayLabel;
		UILabel leftNumLabel;
		UILabel awardNumberLabel;
		GameObject awardRoot;
		CommonIcon awardIcon;
		UIPreviewLoader activatedLoader;
		UIPreviewLoader nextLoader;

		TangramWeekCardMaskGroup maskGroup;

		UITexture activateCard;
		UITexture unactivateCard;
		UITexture nextCard;


		Coroutine animCoroutine;
		ActivityWeekCardHandler handler {
			get {
				return HotfixActivityManager.activityWeekCardHandler;
			}
		}
		/// <summary>
		/// Init sets this to true, so a card that is already active when the panel opens raises no
		/// alert. Only a later refresh that goes from inactive to active does.
		/// </summary>
		bool lastState;

		public override void Awake() {
			awardBtn = transform.Find("GetAwardBtn").GetComponent<UISprite>();
			leftDayLabel = transform.Find("LeftDayLabel").GetComponent<UILabel>();
			leftNumLabel = transform.Find("LeftNum/Label").GetComponent<UILabel>();
			awardRoot = transform.Find("Award").gameObject;
			awardNumberLabel = awardRoot.transform.Find("NumberLabel").GetComponent<UILabel>();
			awardIcon = AssetManager.AddUIComponent<CommonIcon>(awardRoot.transform.Find("Icon"));

			// maskGroup is the hotfix panel cast to TangramWeekCardMaskGroup, so it is null if
			// that panel is of another type.
			var hotfix = transform.Find("NextWeekCard/CardMaskGroup").AddComponent<HotfixItem>().InitWithHotfixName("TangramWeekCardMaskGroup");
			maskGroup = hotfix.panel as TangramWeekCardMaskGroup;

			maskClickClose = false;
			activateCard = transform.Find("WeekCard/ActivatedCard").GetComponent<UITexture>();
			unactivateCard = transform.Find("WeekCard/UnctivatedCard").GetComponent<UITexture>();
			nextCard = transform.Find("NextWeekCard/Card").GetComponent<UITexture>();

			activatedLoader = activateCard.gameObject.AddComponent<UIPreviewLoader>();
			nextLoader = nextCard.gameObject.AddComponent<UIPreviewLoader>();
		}

		public override void Init(object obj = null, bool isResume = false) {
			// With no Info, Init logs an error and returns, leaving the UI and lastState
			// untouched.
			if (handler.Info == null) {
				Debugger.LogError("周卡info为空!");
				return;
			}
			lastState = true;
			maskGroup.Init();
			RefreshUI();
		}

		void RefreshUI() {
			maskGroup.RefreshUI();
			RefreshInfo();
			RefreshCard();
			CheckShowTips();
		}


		private void RefreshInfo() {
			// The open count is shown as its number string passed through LangDefined.GetText.
			leftNumLabel.text = LangDefined.GetText(HotfixActivityManager.activityWeekCardHandler.Info.curLeftOpenNum.ToString());
			if (handler.IsActivatedWeekCard) {
				awardRoot.gameObject.SetActive(true);
				ActivityWeekCardDefinition def;
				// The award widgets are filled only when TryGetCurDef succeeds. Only the first
				// entry of getAwards.list is shown, so that list must have at least one item.
				if (handler.TryGetCurDef(out def)) {
					UIUtil.UpdateIcon(awardIcon, def.getAwards.list[0].id, def.getAwards.list[0].type, 0, true, true, 0, awardIcon.gameObject, Enums.TipsTriggerType.click, 2);
					// For example, a count of 50 shows as "×50".
					awardNumberLabel.text = "×" + def.getAwards.list[0].count;
				}

				leftDayLabel.text = string.Format(LangDefined.GetText("剩余{0}天"), handler.LeftDay());
			} else {
				awardRoot.gameObject.SetActive(false);
				leftDayLabel.text = LangDefined.GetText("未激活");
			}
		}


		private void RefreshCard() {
			uint id;
			int index;
			// When the card is active, the claim button is shown and is grayed when HasAward
			// reports nothing to claim.
			if (handler.IsActivatedWeekCard) {//激活状态
				ActivityWeekCardDefinition def;
				bool hasAward = handler.HasAward(out def);
				awardBtn.SetGray(!hasAward);
				awardBtn.gameObject.SetActive(true);
				activateCard.gameObject.SetActive(true);
				unactivateCard.gameObject.SetActive(false);


				index = handler.Info.curCardImgIndex;
				id = handler.GetWeekCardImgId(index);
				activatedLoader.Init(HotfixAssetChildPath.PreviewTangramWeek, id);

			} else {//未激活状态
				awardBtn.gameObject.SetActive(false);
				activateCard.gameObject.SetActive(false);
				unactivateCard.gameObject.SetActive(true);
			}


			// The next-card image loads in both states, from nextCardImgIndex.
			index = handler.Info.nextCardImgIndex;
			id = handler.GetWeekCardImgId(index);
			nextLoader.Init(HotfixAssetChildPath.PreviewTangramWeek, id);
		}


		private void CheckShowTips() {
			// The alert shows only on a change from inactive to active. lastState is then set to
			// the current state for the next refresh.
			if (!lastState && handler.IsActivatedWeekCard) {
				var info = new AlertInfo();
				info.title = LangDefined.GetText("提示");
				info.message = LangDefined.GetText("周卡已激活!");
				UIManager.ShowAlert("DefaultAlertPanel", info);
			}
			lastState = handler.IsActivatedWeekCard;
		}

		/// <summary>
		/// An inactive card shows a tip. Otherwise HasAward decides: an award calls
		/// PropertyManager.OpenGet and then requests with def.id, def.subId and 1, and no award
		/// shows a tip.
		/// </summary>
		void OnClickGetAwardBtn(GameObject go) {
			if (!handler.IsActivatedWeekCard) {
				UIManager.ShowFloatTips(LangDefined.GetText("周卡未激活！"), 1);
				return;
			}
			ActivityWeekCardDefinition def;
			bool hasAward = handler.HasAward(out def);
			if (hasAward) {
				PropertyManager.OpenGet();
				HotfixActivityManager.activityWeekCardHandler.ReqJoinActivity(def.id, def.subId, 1, null, true);
			} else {
				UIManager.ShowFloatTips(LangDefined.GetText("奖励已领取！"), 1);
			}
		}

		public override void OnClose(GameObject button = null) {
		}

		public override void OnDestory() {
		}

		public override void OnDisable() {
			UIEventListener.Get(awardBtn).onClick -= OnClickGetAwardBtn;
			ActivityManager.OnGetActivityListInfo -= OnGetActivityListInfo;
			ActivityManager.OnJoinActivityEvent -= OnJoinActivityEvent;
		}

		/// <summary>
		/// Each subscription added here is removed in OnDisable, which keeps the handlers from
		/// firing while the panel is hidden.
		/// </summary>
		public override void OnEnable() {
			UIEventListener.Get(awardBtn).onClick += OnClickGetAwardBtn;
			ActivityManager.OnGetActivityListInfo += OnGetActivityListInfo;
			ActivityManager.OnJoinActivityEvent += OnJoinActivityEvent;
		}

		public override void Start() { }



		void OnGetActivityListInfo() {
			RefreshUI();
		}

		void OnJoinActivityEvent(uint id, uint subid, string type, int? param) {
			// Join events for other activity ids are ignored.
			if (id == handler.Info.info.id) {
				RefreshUI();
				// RefreshUI runs first, so its activation alert can appear before this second
				// alert.
				CheckShowTips2(param);
			}
		}

		private void CheckShowTips2(int? param) {
			// This alert appears only when param is 2, hasOpenNum equals 7 and the card is active.
			if (param.HasValue && param==2 && handler.Info.hasOpenNum==7  && handler.IsActivatedWeekCard) {
				var info = new AlertInfo();
				info.title = LangDefined.GetText("提示");
				info.message = LangDefined.GetText("恭喜解锁一张新的七巧周卡，\n上一张周卡过期后将会自动激活。");
				UIManager.ShowAlert("DefaultAlertPanel", info);
			}
		}



	}
}

/*
 * Runs the draw screen of the cross-server league split, driven by ThroneNewManager.curHandler,
 * which can be a three or a six variant. Init draws the screen from selfServerData, sets the
 * countdown and requests the server list. The init, server-list, draw and user-info callbacks all
 * run RefreshUINew again. RefreshUINew chooses the title, the button and label visibility from
 * whether the draw is done and whether selfServerData.roleId is the local player. RefreshRoleShow
 * then fills in the name and model. A once-per-second tick updates the countdown and, once the
 * handler reaches the draw-result or fighting state, swaps this panel for the show module of the
 * matching variant.
 */
using Qingame.Utils;
using UnityEngine;
using Dalnoro.App;
using Dalnoro.App.ThroneNew;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using Dalnoro.Hotfix;
using Dalnoro.Mount;

namespace Dalnoro.Module {
	/// <summary>
	/// 功能    : 三国跨服联赛 分区
	/// </summary>

	class ThreeThroneDrawPanel : IGameHotFixPanelInterface {
		UILabel TitleLabel;
		GameObject detailBtn;
		GameObject drawBtn;
		UILabel stateLabel;
		UILabel playerLabel;
		UIUnitResView roleModel;
		UILabel resultLabel;
		GameObject helpBtn;
		GameObject isDraw;
		UILabel timeLabel;
		UILabel timeLabel2;
		/// <summary>
		/// Switches between the three and six variants; see OnClickBtn.
		/// </summary>
		SwithThroneBtn throneBtn;

		public override void Awake() {
			maskClickClose = false;
			detailBtn = transform.Find("detailBtn").gameObject;
			stateLabel = transform.Find("_stateLabel").GetComponent<UILabel>();
			playerLabel = transform.Find("nickName").GetComponent<UILabel>();
			roleModel = transform.Find("roleModel").AddComponent<UIUnitResView>();
			resultLabel = transform.Find("area/_resultLabel").GetComponent<UILabel>();
			drawBtn = transform.Find("drawBtn").gameObject;
			TitleLabel = transform.Find("TitleLabel").GetComponent<UILabel>();
			helpBtn = transform.Find("HelpBtn").gameObject;
			isDraw = transform.Find("IsDrawLabel").gameObject;
			timeLabel = transform.Find("_timeLabel").GetComponent<UILabel>();
			timeLabel2 = transform.Find("_timeLabel/_timeLabel2").GetComponent<UILabel>();
			throneBtn = transform.Find("_anotherBtn").GetOrAddHotfixItemComponent<SwithThroneBtn>();
		}

		public override void Init(object obj = null, bool isResume = false) {
			RefreshUINew();
			RefreshTime();
			// The reply arrives in OnServerListBack, which closes the panel if selfServerData is
			// still null.
			ThroneNewManager.curHandler.ReqServerList();
		}

		/// <summary>
		/// 刷新界面（抽签,揭晓区服）,需要的数据 ThroneNewManager.curHandler中的selfServerData
		/// </summary>
		public void RefreshUINew(bool playDrawAnim = false) {
			// With no selfServerData nothing changes, so the widgets keep their previous state.
			if (ThroneNewManager.curHandler.selfServerData == null) {

				return;
			}
			if (ThroneNewManager.curHandler.selfServerData.GetIsDraw(ThroneNewManager.curHandler)) {
				TitleLabel.text = LangDefined.GetText("区服公布");
			} else {
				TitleLabel.text = LangDefined.GetText("分区抽签");
			}
			// The area text is set before any visibility changes, so it is current whenever
			// resultLabel becomes visible.
			RefreshResultContent();
			// For another player's entry, the draw button and the isDraw label are hidden. Before
			// the draw the state label shows; after it, the detail button shows.
			if (ThroneNewManager.curHandler.selfServerData.roleId != UserManager.roleId) {
				drawBtn.gameObject.SetActive(false);
				isDraw.gameObject.SetActive(false);
				if (ThroneNewManager.curHandler.selfServerData.GetIsDraw(ThroneNewManager.curHandler)) {
					// With playDrawAnim true, resultLabel's visibility is left alone so a caller
					// can reveal it later. Every call in this class uses the default false.
					if (!playDrawAnim) {
						resultLabel.gameObject.SetActive(true);
					}
					stateLabel.gameObject.SetActive(false);
					detailBtn.gameObject.SetActive(true);
				} else {
					if (!playDrawAnim) {
						resultLabel.gameObject.SetActive(false);
					}
					stateLabel.gameObject.SetActive(true);
					detailBtn.gameObject.SetActive(false);
				}
			} else {
				// For the local player, isDraw follows the _isDraw flag in both branches, and the
				// draw button shows only before the draw.
				stateLabel.gameObject.SetActive(false);
				if (ThroneNewManager.curHandler.selfServerData.GetIsDraw(ThroneNewManager.curHandler)) {
					if (!playDrawAnim) {
						resultLabel.gameObject.SetActive(true);
					}
					isDraw.gameObject.SetActive(ThroneNewManager.curHandler.selfServerData._isDraw);
					drawBtn.gameObject.SetActive(false);
					detailBtn.gameObject.SetActive(true);
				} else {
					if (!playDrawAnim) {
						resultLabel.gameObject.SetActive(false);
					}
					isDraw.gameObject.SetActive(ThroneNewManager.curHandler.selfServerData._isDraw);
					drawBtn.gameObject.SetActive(true);
					detailBtn.gameObject.SetActive(false);
				}
			}
			RefreshRoleShow();
		}

		private void RefreshTime() {
			ThroneNewHelper.SetBtnStateByCurManager(throneBtn, ThroneNewManager.curHandler);

			// For the three variant, the end is SplitServerManager._startTime plus 86400 seconds
			// (24 hours). For example, a start at 10:00 and a current time of 20:00 give 50400
			// seconds left.
			if (ThroneNewManager.curHandler is ThreeThroneNewSplitHandler) {//3国

				var endTime = ThroneNewManager.SplitServerManager._startTime.AddSeconds(12 * 3600 * 2);
				timeLabel.text = TimeUtil.GetShortDesOffsetString((int)(endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds);
				timeLabel2.text = LangDefined.GetText("公示期:");

			} else {//6国
				// For the six variant, the countdown runs to _startTime plus 43200 seconds (12
				// hours). After that it runs to _fightStartTime with the second label text.
				var endTime = ThroneNewManager.SixAreaThroneManager._startTime.AddSeconds(12 * 3600);

				if (TimeManager.GetServerLocalDateTime() <= endTime) {
					timeLabel.text = TimeUtil.GetShortDesOffsetString((int)(endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds);
					timeLabel2.text = LangDefined.GetText("抽签期:");
				} else {
					endTime = ThroneNewManager.SixAreaThroneManager._fightStartTime;
					timeLabel.text = TimeUtil.GetShortDesOffsetString((int)(endTime - TimeManager.GetServerLocalDateTime()).TotalSeconds);
					timeLabel2.text = LangDefined.GetText("公示期:");
				}
			}
		}


		private void RefreshRoleShow() {
			// For a robot, the name comes from ArenaRobotDefined when found and the model from
			// HotProjectDefined.modelId. A zero id or a missing skin clears the model.
			if (ProjectSetting.IsRobot(ThroneNewManager.curHandler.selfServerData.roleId)) {
				var robot = ArenaRobotDefined.GetInstance().GetInfo(ThroneNewManager.curHandler.selfServerData.roleId);
				if (robot != null) {
					playerLabel.text = robot.name;
				}
				uint id = HotProjectDefined.modelId;
				if (id != 0) {
					var skin = SkinDefined.GetInstance().GetDefinition(id);
					if (skin != null) {
						roleModel.sortingOrderOffset = 2;
						roleModel.Init(skin.modelId, 70);
					} else {
						roleModel.Clear();
					}
				} else {
					roleModel.Clear();
				}

			} else if (ThroneNewManager.curHandler.selfServerData.roleId != UserManager.roleId) {
				// With no cached info, this requests it and returns without setting a name or
				// model. OnUserInfoBack then runs RefreshUINew again.
				var info = UserManager.GetUserInfo(ThroneNewManager.curHandler.selfServerData.roleId);

				if (info == null) {//如果数据为空去请求
					UserManager.RequestUserInfo(ThroneNewManager.curHandler.selfServerData.roleId, false, null);
					return;
				} else {
					playerLabel.text = info.nickName;
					string _string;
					// The skin id comes from the "ShowSkinId" entry of passHotData. A parsed id of
					// 0 clears the model.
					info.passHotData.TryGetValue("ShowSkinId", out _string);
					var skinId = _string.ToUInt32();
					if (skinId != 0) {
						var skin = SkinDefined.GetInstance().GetDefinition(skinId);
						if (skin != null) {
							roleModel.sortingOrderOffset = 2;
							roleModel.Init(skin.modelId, 70);
						} else {
							roleModel.Clear();
						}
					} else {
						roleModel.Clear();
					}
				}

			} else {
				// For the local player, the name is UserManager.nickname and the model comes from
				// HotfixUserManager.modelId.
				playerLabel.text = UserManager.nickname;

				uint id = HotfixUserManager.modelId;
				if (id != 0) {
					var skin = SkinDefined.GetInstance().GetDefinition(id);
					if (skin != null) {
						roleModel.sortingOrderOffset = 2;
						roleModel.Init(skin.modelId, 70);
					} else {
						roleModel.Clear();
					}
				} else {
					roleModel.Clear();
				}
			}
		}

		private void RefreshResultContent() {
			// The format string has line breaks between its parts so the text reads vertically,
			// with the area number in the {0} slot.
			resultLabel.text = string.Format(LangDefined.GetText("第\n{0}\n大\n区"), ThroneNewManager.curHandler.selfServerList.Area);
		}

		public override void OnClose(GameObject button = null) { }

		public override void Start() { }

		public override void OnDestory() { }

		public override void OnEnable() {

			ThroneNewManager.OnCurInitBack += OnInitInfoBack;
			ThroneNewManager.CurServerListBack += OnServerListBack;
			ThroneNewManager.CurDrawBack += OnReqDrawBack;
			UserManager.OnUserInfoResult += OnUserInfoBack;

			UIEventListener.Get(drawBtn).onClick += OnClickDrawBtn;
			UIEventListener.Get(detailBtn).onClick += OnClickDetailBtn;
			UIEventListener.Get(helpBtn).onClick += OnClickHelpBtn;
			UIEventListener.Get(throneBtn.gameObject).onClick += OnClickBtn;

			// TimeTick is registered here and removed in OnDisable, so it runs once per second
			// only while the panel is enabled.
			Tick.AddSecondsInvoke(TimeTick);
		}

		public override void OnDisable() {

			ThroneNewManager.OnCurInitBack -= OnInitInfoBack;
			ThroneNewManager.CurServerListBack -= OnServerListBack;
			ThroneNewManager.CurDrawBack -= OnReqDrawBack;
			UserManager.OnUserInfoResult -= OnUserInfoBack;

			UIEventListener.Get(drawBtn).onClick -= OnClickDrawBtn;
			UIEventListener.Get(detailBtn).onClick -= OnClickDetailBtn;
			UIEventListener.Get(helpBtn).onClick -= OnClickHelpBtn;
			UIEventListener.Get(throneBtn.gameObject).onClick -= OnClickBtn;

			Tick.RemoveSecondsInvoke(TimeTick);
		}

		private void OnClickBtn(GameObject go) {
			// From the three variant this opens the six split screen, and the other way round.
			// Each switch first checks that the target feature is open; if it is not, the panel
			// stays.
			if (ThroneNewManager.curHandler is BaseThreeThroneNewHandler) {
				if (LevelOpenVerify.IsOpen(FuncFixedId.Six_Throne, true)) {
					UIManager.HideModule(HotfixUIModuleName.ThreeThroneDrawPanel, true);
					ThroneNewHelper.TryOpenSixThroneSplitModule();
				}
			} else if (ThroneNewManager.curHandler is BaseSixThroneHandler) {
				if (LevelOpenVerify.IsOpen(FuncFixedId.Three_Throne, true)) {
					UIManager.HideModule(HotfixUIModuleName.ThreeThroneDrawPanel, true);
					ThroneNewHelper.TryOpenThreeThroneSplitModule();
				}
			}
		}

		private void TimeTick() {
			RefreshTime();
			// In either of these two states, both this panel and the area-detail panel are hidden
			// and the show module of the current variant opens.
			if (ThroneNewManager.curHandler.GetState() == (int)ThrowNewState.DrawResultAndBightResult || ThroneNewManager.curHandler.GetState() == (int)ThrowNewState.Fighting) {
				if (ThroneNewManager.curHandler is BaseThreeThroneNewHandler) {
					UIManager.HideModule(HotfixUIModuleName.ThreeThroneDrawPanel, true);
					UIManager.HideModule(HotfixUIModuleName.ThroneSpiitAreaDetailPanel, true);
					ThroneNewHelper.TryOpenThreeThroneShow(false);
				} else {
					UIManager.HideModule(HotfixUIModuleName.ThreeThroneDrawPanel, true);
					UIManager.HideModule(HotfixUIModuleName.ThroneSpiitAreaDetailPanel, true);
					ThroneNewHelper.TryOpenSixThroneShow(false);
				}
			}
		}

		private void OnReqDrawBack() {
			RefreshUINew();
		}

		public void OnServerListBack() {
			// A null selfServerData shows a tip and closes the panel instead of drawing it.
			if (ThroneNewManager.curHandler.selfServerData == null) {
				UIManager.ShowFloatTips("未分配大区,无法参加", 1);
				UIManager.HideModule(HotfixUIModuleName.ThreeThroneDrawPanel, true);
				return;
			}
			RefreshUINew();
		}

		public void OnInitInfoBack() {
			RefreshUINew();
		}

		public void OnUserInfoBack(UserInfo info) {
			// The info argument is not used; any user-info result redraws the panel.
			RefreshUINew();
		}

		public void OnClickDrawBtn(GameObject btn) {
			ThroneNewManager.curHandler.ReqDraw();
		}

		public void OnClickDetailBtn(GameObject btn) {
			UIManager.ShowModule(HotfixUIModuleName.ThroneSpiitAreaDetailPanel);
		}

		private void OnClickHelpBtn(GameObject go) {
			// The help panel shows the text entry found by the handler's helpTextId.
			UIManager.ShowModule("DesPanel", TextDefined.GetInstance().GetDefinition(ThroneNewManager.curHandler.helpTextId));
		}
	}
}

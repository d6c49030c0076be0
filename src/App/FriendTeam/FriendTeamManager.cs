/*
 * Keeps the client-side state of the player's friend team (at most MemberMax members) and
 * exchanges it with the server. Requests go out through SocketConnection.SendAsyncDiscRetry. Their
 * callbacks rebuild or patch the cached FriendTeamData, invite list, apply list and team-search
 * lists, then raise the matching static Action events for the UI. Server pushes registered in Init
 * update the same cached state in place. Initialize must run first: it subscribes the team pushes
 * only once the feature is open by level, and otherwise waits for a level-up. Reset clears all
 * cached state and removes every listener these methods add, so Initialize is needed again
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Dalnoro.App.Award;
using Dalnoro.App.Net;
using Dalnoro.App.Property;
using Dalnoro.App.User;
using Dalnoro.App.Util;
using Dalnoro.App.TimeDate;
using Dalnoro.App.UI;
using Dalnoro.App.Login;
using Dalnoro.App.Friends;
using Dalnoro.App.Fight;
using Dalnoro.App.Quest;
using Dalnoro.App.Chat;
using Dalnoro.Enums;
using Dalnoro.Defined;
using Dalnoro.App.Arena;
using Dalnoro.App.VirtualDreamland;
using Dalnoro.Hotfix;
using Qingame.Utils;
using Qingame.Sproto;

namespace Dalnoro.App.FriendTeam {
    public static class FriendTeamManager {
		/// <summary>
		/// Raised at the end of every c4256 reply, including replies that carried no team data.
		/// </summary>
		public static Action OnTeamDataBack;
		/// <summary>
		/// Raised after a c4249 reply with the operation and the requested name. For Create it
		/// fires before the refetched team data arrives, because ReqTeamData only sends another
		/// request.
		/// </summary>
		public static Action<FriendTeamTeamOp, string> OnTeamOpSuccess;
		public static Action OnQuitSuccess;
		/// <summary>
		/// Carries the invited user id; raised after ReqInvateFriend has recorded the invite flags
		/// on that friend.
		/// </summary>
		public static Action<UInt32> OnInviteFriendSuccess;
		public static Action<UInt32> OnInviteFriendError;
		/// <summary>
		/// Carries the team id and whether the invite was accepted.
		/// </summary>
		public static Action<Int32, Boolean> OnInviteAcceptSuccess;
		public static Action<Int32> OnInviteAcceptError;
		[Obsolete("目前这些操作后端会推送给队内所有人c2231，所以不需要监听相关操作,监听推送就行了", true)]
		public static Action<FriendTeamOp, UInt32> OnLeaderOpSucess;

		/// <summary>
		/// Receives the cached inviteList object itself, not a copy. GetInviteList is the
		/// expiry-filtered, capped view of it.
		/// </summary>
		public static Action<List<FriendTeamInviteInfo>> OnInvitationListBack;

        public static Action OnInvitePush;
        public static Action<FriendTeamMemberInfo> OnJoinTeamPush;
        public static Action<FriendTeamMsgInfo> OnTeamMsgChangePush;
		public static Action<UInt32, String, Int32> OnFriendStateChangePush; //nState:1  组队成员，   nState:2  被踢或退出队伍
		public static Action<UInt32, Int32> OnLivenessChangePush; //UserId,新活跃度
		public static Action<FriendTeamLivenessPrizeDefinition> OnLivenessPrizeGet;
		public static Action OnPrivilegeOpen;


		/// <summary>
		/// Null until the first c4256 reply with data, and again after DelTeam or Reset. The
		/// accessors below check for null and return an empty value. A non-null instance with an
		/// empty Name still counts as no team in HasTeam.
		/// </summary>
		private static FriendTeamData TeamData;
		/// <summary>
		/// Treated as seconds where it is added with AddSeconds in GetInviteList and
		/// CheckApplyList. IsInvited instead compares it with a difference of serverLocalTimestamp
		/// values.
		/// </summary>
		public static Int64 InviteTimeLimit {
			get {
				return HotProjectDefined.teamInvitationTime;
			}
		}

		public static Int32 TeamCost {
			get {
				return HotProjectDefined.teamCreateCost;
			}
		}

		public static UInt32 FuncId {
			get {
				return HotProjectDefined.teamFuncId;
			}
		}

		/// <summary>
		/// Caps how many unexpired invites GetInviteList returns.
		/// </summary>
		public static Int32 InviteMax {
			get {
				return HotProjectDefined.teamMaxInvitation;
			}
		}
		/// <summary>
		/// Replaced wholesale by each c4255 reply. GetInviteList also prunes expired entries from
		/// it in place.
		/// </summary>
		private static List<FriendTeamInviteInfo> inviteList = new List<FriendTeamInviteInfo>();
		/// <summary>
		/// Reused for every c2231 push. OnTeamMsgChangePush handlers receive this same instance,
		/// which the next push clears and overwrites.
		/// </summary>
		private static FriendTeamMsgInfo tempMsgInfo = new FriendTeamMsgInfo();
		private static SceneFightDefinition _sceneDef;
		/// <summary>
		/// Picked at random on first use and cached until Reset, so repeated openings of the
		/// formation panel use the same scene.
		/// </summary>
		public static SceneFightDefinition SceneDef {
			get {
				if (_sceneDef == null) {
					_sceneDef = SceneDefined.GetInstance().GetRandomSceneFightDefinition();
				}
				return _sceneDef;
			}
		}

		//组队模式
		public static Boolean InviteMode;
		/// <summary>
		/// These codes, and the three below, are added as ignored errors only around specific
		/// requests, so that those requests' error callbacks can show their own tips.
		/// </summary>
		public const Int32 errorCode_Full = 2113;
		public const Int32 errorCode_Dissolve = 2136;

		public const Int32 errorCode_HadTeam = 2231;//已经加入其他队
		public const Int32 errorCode_ListFull = 3075;//邀请队伍列表已满
		public const Int32 errorCode_Invited = 3033;//被组队邀请过了


		/// <summary>
		/// Type values sent with c4297. AddTeamSearch replies fill searchTeamList; any other type
		/// fills addTeamList.
		/// </summary>
		public const Byte AddTeamSearch = 1;
		public const Byte AddTeamRecommend = 2;
		/// <summary>
		/// 设定间隔时间，减少该处点击次数
		/// </summary>
		public static DateTime refreshTeamTime;
		/// <summary>
		/// True once at least 2 seconds of server-local time have passed since refreshTeamTime.
		/// Within this class refreshTeamTime is set only by Reset, to DateTime.MinValue, which
		/// makes this true.
		/// </summary>
		public static Boolean isRefreshTeamList {
			get{
				return ((TimeManager.GetServerLocalDateTime() - refreshTeamTime).TotalSeconds >= 2);
			}
		}
		/// <summary>
		/// Filled by ReqGetTeamList; each reply for a non-search type clears and refills it.
		/// ReqApplyTeam removes entries whose application failed with a known error.
		/// </summary>
		public static List<FriendAddTeamInfo> addTeamList = new List<FriendAddTeamInfo>();
		public static List<FriendAddTeamInfo> searchTeamList = new List<FriendAddTeamInfo>();
		public const Int32 MemberMax = 3;
		/// <summary>
		/// Players applying to join the player's team. A c4298 reply replaces it, c2240 pushes add
		/// to or update it, and CheckApplyList drops entries older than InviteTimeLimit.
		/// </summary>
		public static List<FriendTeamMemberInfo> applyList = new List<FriendTeamMemberInfo>();


		public static void Initialize() {
			// c2235 is subscribed even while the feature is closed, so friends' team names keep
			// updating before the player can use teams.
			SocketConnection.RemoveCommandListener("c2235", FriendStateChangePush);
			SocketConnection.AddCommandListener("c2235", FriendStateChangePush);

			// When the feature is still locked, Init is deferred. UserManager_OnLevelUpgrade calls
			// it on the first level-up that opens the feature. Removing the handler before adding
			// it keeps repeated Initialize calls from subscribing it twice.
			if (IsOpen(false)) {
				Init();
			} else {
				UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
				UserManager.OnLevelUpgrade += UserManager_OnLevelUpgrade;
			}
		}

		/// <summary>
		/// Fetches team data first, then subscribes the team pushes. Each listener is removed
		/// before it is added, so calling Init again does not double the handlers.
		/// </summary>
		private static void Init() {
			ReqTeamData();
			//监听登录推送
			SocketConnection.RemoveCommandListener("c2229", NewInvitePush);
			SocketConnection.RemoveCommandListener("c2230", JoinTeamPush);
			SocketConnection.RemoveCommandListener("c2231", TeamMsgChangePush);
			SocketConnection.RemoveCommandListener("c2236", TaskLivenessChangePush);
			SocketConnection.RemoveCommandListener("c2240", ApplyPush);
			
			TimeManager.RemoveTimeResetListener(TimeReset);

			SocketConnection.AddCommandListener("c2229", NewInvitePush);
			SocketConnection.AddCommandListener("c2230", JoinTeamPush);
			SocketConnection.AddCommandListener("c2231", TeamMsgChangePush);
			SocketConnection.AddCommandListener("c2236", TaskLivenessChangePush);
			SocketConnection.AddCommandListener("c2240", ApplyPush);
			
			// TimeReset clears liveness when the daily zero reset fires.
			TimeManager.AddTimeResetListener(TimeReset);
			
			AwardManager.OnAwardValueChanged -= AwardManager_OnAwardValueChanged;
			AwardManager.OnAwardValueChanged += AwardManager_OnAwardValueChanged;
		}

		/// <summary>
		/// Cancels any pending apply-list timeout before clearing the lists it would inspect. This
		/// also unsubscribes c2235, which Initialize added, so Initialize must be called again
		/// after Reset.
		/// </summary>
		public static void Reset() {
			Tick.RemoveTimeoutInvoke(TimeoutInvoke);
			refreshTeamTime = DateTime.MinValue;
			//清除数据
			TeamData = null;
			inviteList.Clear();
			_sceneDef = null;
			InviteMode = false;
			tempMsgInfo.Clear();
			addTeamList.Clear();
			searchTeamList.Clear();
			applyList.Clear();

			SocketConnection.RemoveCommandListener("c2229", NewInvitePush);
			SocketConnection.RemoveCommandListener("c2230", JoinTeamPush);
			SocketConnection.RemoveCommandListener("c2231", TeamMsgChangePush);
			SocketConnection.RemoveCommandListener("c2235", FriendStateChangePush);
			SocketConnection.RemoveCommandListener("c2236", TaskLivenessChangePush);
			SocketConnection.RemoveCommandListener("c2240", ApplyPush);
			
			TimeManager.RemoveTimeResetListener(TimeReset);
			
			UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
			AwardManager.OnAwardValueChanged -= AwardManager_OnAwardValueChanged;
		}

		private static void AwardManager_OnAwardValueChanged(AwardTimesInfo info) {
			// Reacts only to changes of the privilege award, and only while HasPrivilege reports
			// the privilege still active.
			if (info.Id == GetPrivilegeId() && HasPrivilege()) {
				if (HasTeam()) {
					//开启特权后，已完成的步骤标记为已领取奖励
					var privilegeQuests = FriendTeamQuestManager.GetPrivilegeShowList(true);
					for (int i = 0; i < privilegeQuests.Count; i++) {
						var quest = privilegeQuests[i];
						if (quest.IsStepComplete) {
							quest.hasGetAward = true;
						}
					}
				}
				// Fires whether or not the player has a team.
				if (OnPrivilegeOpen != null) {
					OnPrivilegeOpen();
				}
			}
		}
		#region 从团队数据中获取数据

		/// <summary>
		/// Each wrapper in this region does nothing, or returns an empty value, when there is no
		/// team data.
		/// </summary>
		public static void RemoveMember(UInt32 userid) {
			if (TeamData == null) {
				return;
			}
			TeamData.RemoveMember(userid);
		}
		public static void AddMember(FriendTeamMemberInfo info) {
			if (TeamData == null) {
				return;
			}
			TeamData.AddMember(info);
		}
		public static void SetLeader(UInt32 userid) {
			if (TeamData == null) {
				return;
			}
			TeamData.SetLeader(userid);
		}
		public static String GetName() {
			if (TeamData == null) {
				return String.Empty;
			}
			return TeamData.Name;
		}
		public static UInt32 GetTeamId() {
			if (TeamData == null) {
				return 0;
			}
			return TeamData.id;
		}
		public static void SetName(String name) {
			if (TeamData == null) {
				return;
			}
			TeamData.SetName(name);
		}
		/// <summary>
		/// Returns null, not an empty list, when there is no team data. GetMemberCount turns that
		/// into 0.
		/// </summary>
		public static List<FriendTeamMemberInfo> GetMembers() {
			if (TeamData == null) {
				return null;
			}
			return TeamData.GetMembers();
		}
		public static Int32 GetMemberCount() {
			List<FriendTeamMemberInfo> members = GetMembers();
			if (members != null) {
				return members.Count;
			}
			return 0;
		}
		
		/// <summary>
		/// Requires both loaded team data and a non-empty name.
		/// </summary>
		public static Boolean HasTeam() {
			return TeamData != null && !String.IsNullOrEmpty(TeamData.Name);
		}
		
		/// <summary>
		/// Drops the team locally and clears the dependent state kept by the dreamland, quest and
		/// arena managers. Nothing is sent to the server. It is called after the c4254 quit reply
		/// or a c2231 push that ends the player's membership.
		/// </summary>
		public static void DelTeam() {
			VirtualDreamlandTeamManager.getInfoTeam = 0;
			TeamData = null;
			applyList.Clear();
			FriendTeamQuestManager.ClearGuildQuestStep();
			HotfixArenaManager.newTeamArenaHandler.DelTeam();
		}
		/// <summary>
		/// Posts a recruitment chat line made of a tag plus the team name. When
		/// HotfixVerifySendTime returns false, the line is not sent. It is only added to the local
		/// chat, filled with the player's own profile, so it appears as if sent.
		/// </summary>
		public static void Send() {
			String text = "#TeamRecruitmentLog#" + GetName();
			if (HotChatManager.HotfixVerifySendTime(ChatType.FriendTeam)) {
				ChatManager.SendChatMessage(text, ChatType.FriendTeam);
			} else {
				var chatInfo = new ChatInfo();
				SetChatInfo(chatInfo);
				chatInfo.message = text;
				chatInfo.date = TimeManager.GetServerLocalDateTime();
				ChatManager.AddChatInfo(chatInfo);
			}
		}

		/// <summary>
		/// Copies the player's own profile fields so a locally added chat entry looks like one the
		/// player sent.
		/// </summary>
		private static void SetChatInfo(ChatInfo chatInfo) {
			chatInfo.type = ChatType.FriendTeam;
			chatInfo.headImageId = UserManager.HeadImgId;
			chatInfo.headBorder = UserManager.HeadBorderId;
			chatInfo.headPath = UserManager.headPath;
			chatInfo.titleId = HotfixUserManager.titleId;
			chatInfo.honorId = HotfixUserManager.honorId;
			chatInfo.name = UserManager.nickname;
			chatInfo.level = UserManager.level;
			chatInfo.vipLevel = UserManager.vipLevel;
			chatInfo.userId = UserManager.roleId;
		}
		#endregion

		/// <summary>
		/// 判断功能是否开启
		/// </summary>
		/// <param name="isShowTips"></param>
		/// <returns></returns>
		public static Boolean IsOpen(Boolean isShowTips = false) {
			return LevelOpenVerify.IsOpen((FuncFixedId)FuncId, isShowTips);
		}
		/// <summary>
		/// For the player's own id this uses the player's level check. For a friend it evaluates
		/// the function's open conditions against that friend's level and server. Only condition
		/// types 1 (level) and 5 (seconds since server open) are checked; other types are ignored.
		/// </summary>
		public static Boolean IsOpen(MyFriendInfo info, Boolean isShowTip = false) {
			if (info == null) {
				return false;
			}
			if (info.userId == UserManager.roleId) {
				return IsOpen(isShowTip);
			} else {
				String strVal;
				// The friend's server id is read from passHotData and used to look up that
				// server's open time.
				info.passHotData.TryGetValue("ServerId", out strVal);
				var serverInfo = LoginManager.GetServerInfo(strVal.ToUInt32());

				FuncOpenTipsDefinition definition = FuncOpenTipsDefined.GetInstance().GetDefinition(FuncId);
				if (definition != null && serverInfo != null) {
					Boolean isOpen = true;
					StringBuilder builder = new StringBuilder();
					foreach (var pair in definition.openDict) {
						Byte type = pair.Key;
						List<Int32> openVal = pair.Value;
						switch (type) {
							case 1:
								if ((Int64)info.level < openVal[0]) {
									if (isShowTip) {
										// The separator is added only when an earlier condition
										// has already failed, so a single failed condition
										// produces no leading separator.
										if (!isOpen) {
											builder.Append(LangDefined.GetText(",且"));
										}
										builder.Append(String.Format(LangDefined.GetText("主角等级达到{0}级"), openVal[0]));
									}
									isOpen = false;
								}
								break;
							case 5:
								// openVal[0] is a number of seconds. The condition fails while
								// less time than that has passed since the friend's server opened.
								if ((TimeManager.GetServerLocalDateTime() - serverInfo.openTime).TotalSeconds < openVal[0]) {
									if (isShowTip) {
										if (!isOpen) {
											builder.Append(LangDefined.GetText(",且"));
										}
										builder.Append(String.Format(LangDefined.GetText("开服时间超过{0}"), TimeUtil.GetShortDesOffsetString(openVal[0])));
									}
									isOpen = false;
								}
								break;
						}
					}
					// The definition's name is prepended and a closing phrase appended, so the tip
					// reads as the function name followed by every failed condition.
					if (isShowTip && !isOpen) {
						builder.Insert(0, definition.name);
						builder.Append(LangDefined.GetText("后开放"));
						UIManager.ShowFloatTips(builder.ToString());
					}
					return isOpen;
				}
				// With no open-tips definition or no server info, the friend is treated as having
				// the feature open.
				return true;
			}
		}

		/// <summary>
		/// 判断是否有队长权限
		/// </summary>
		/// <param name="userid"></param>
		/// <returns></returns>
		public static Boolean IsLeader(UInt32 userid) {
			// False when there is no team data or no leader recorded.
			if (TeamData == null || TeamData.Leader == null) {
				return false;
			}
			return TeamData.Leader.userId == userid;
		}
		public static Boolean IsMember(UInt32 userid) {
			if (TeamData == null) {
				return false;
			}
			return TeamData.IsMember(userid);
		}
		public static FriendTeamMemberInfo GetMember(UInt32 userid) {
			if (TeamData == null) {
				return null;
			}
			return TeamData.GetMember(userid);
		}
		/// <summary>
		/// 返回队员列表是否已经满
		/// </summary>
		/// <returns></returns>
		public static Boolean IsFull() {
			// Without team data a team is never reported full; otherwise full means at least
			// MemberMax (3) members.
			if (TeamData == null) {
				return false;
			}
			return TeamData.GetMembers().Count >= MemberMax;
		}
		/// <summary>
		/// Walks inviteList and removes expired entries in place. The i-- re-checks the entry that
		/// shifted into the removed slot. Collection stops once InviteMax live invites are taken,
		/// so expired entries after that point stay for a later call. Example: with InviteTimeLimit
		/// 300, an invite timed 10:00:00 is dropped once now is after 10:05:00.
		/// </summary>
		public static List<FriendTeamInviteInfo> GetInviteList() {
			List<FriendTeamInviteInfo> temp = new List<FriendTeamInviteInfo>();
			DateTime now = TimeManager.GetServerLocalDateTime();
			for (int i = 0; i < inviteList.Count; i++) {
				FriendTeamInviteInfo info = inviteList[i];
				if (info.time.AddSeconds(InviteTimeLimit) < now) {
					inviteList.RemoveAt(i);
					i--;
				} else {
					if (temp.Count >= InviteMax) {
						break;
					}
					temp.Add(info);
				}
			}
			return temp;
		}
		/// <summary>
		/// Because it goes through GetInviteList, counting also prunes expired invites, and the
		/// result never exceeds InviteMax.
		/// </summary>
		public static Int32 InviteCount() {
			Int32 count = 0;
			List<FriendTeamInviteInfo> temp = GetInviteList();
			if (temp != null) {
				count = temp.Count;
			}
			return count;
		}

		/// <summary>
		/// Removes only the first entry with the matching team id.
		/// </summary>
		public static void RemoveInvite(Int32 teamid) {
			if (inviteList != null) {
				for (Int32 i = 0; i < inviteList.Count; i++) {
					if (inviteList[i].id == teamid) {
						inviteList.RemoveAt(i);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Reads the string flags ReqInvateFriend stores on the friend. It is true when IsInvite is
		/// "1" and less than InviteTimeLimit has passed since InviteTime. ClearFriendInviteState
		/// writes IsInvite "0", which alone makes this false.
		/// </summary>
		public static Boolean IsInvited(MyFriendInfo info) {
			String strval;
			info.passHotData.TryGetValue("IsInvite", out strval);
			Int32 teamFriendInvite_IsInvite = strval.ToInt32();
			info.passHotData.TryGetValue("InviteTime", out strval);
			Int64 teamFriendInvite_InviteTime = strval.ToLong();
			Int64 now = TimeManager.serverLocalTimestamp;
			return teamFriendInvite_IsInvite == 1 && now - teamFriendInvite_InviteTime < InviteTimeLimit;
		}

		#region 请求数据
		/// <summary>
		/// Dissolve, Kick and Quit are refused while the player is signed up for the team arena and
		/// its game time is running. All other operations are allowed.
		/// </summary>
		public static Boolean CanOp(FriendTeamOp op, Boolean showTips = true) {
			switch (op) {
				case FriendTeamOp.Dissolve:
				case FriendTeamOp.Kick:
				case FriendTeamOp.Quit:
					if (HotfixArenaManager.newTeamArenaHandler.IsSigned(false) && HotfixArenaManager.newTeamArenaHandler.IsGameTime()) {
						if (showTips) {
							UIManager.ShowFloatTips(LangDefined.GetText("武道大会进行中，不能执行此操作!"));
						}
						return false;
					}
					break;
			}
			return true;
		}
		/// <summary>
		/// 检查名称是否合法
		/// </summary>
		/// <param name="name"></param>
		/// <returns></returns>
		public static Boolean IsLegalTeamName(String name, Boolean showTips = false) {
			if (String.IsNullOrEmpty(name)) {
				if (showTips) {
					UIManager.ShowFloatTips(LangDefined.GetText("小队名不能为空"));
				}
				return false;
			}
			if (TeamData != null && name == TeamData.Name) {
				if (showTips) {
					UIManager.ShowFloatTips(LangDefined.GetText("小队名不能和现在一样"));
				}
				return false;
			}
			if (name.Length > 6) {
				if (showTips) {
					UIManager.ShowFloatTips(LangDefined.GetText("小队名不能超过6个字"));
				}
				return false;
			}
			if (!ForbiddenDefined.GetInstance().IsSafeText(name) || name.Contains(" ")) {
				if (showTips) {
					UIManager.ShowFloatTips(LangDefined.GetText("使用了非法字符"));
				}
				return false;
			}
			return true;
		}
		//没有阵容之类的检查
		public static void ConfirmOpenFormationPanel() {
			AlertInfo info = new AlertInfo();
			info.message = LangDefined.GetText("必须先设置小队阵容才能创建角色,点击确认设置阵容");
			info.OnConfirm = (o) => {
				OpenFormationSettingPanel();
			};
			UIManager.ShowAlert("DefaultAlertPanel", info);
		}

		/// <summary>
		/// Uses fight way type 59, the same type HasFormation checks, in save mode with the cached
		/// SceneDef.
		/// </summary>
		public static void OpenFormationSettingPanel() {
			var fightParam = new FightParam();
			fightParam.fightWayType = 59;
			fightParam.isSaveMode = true;
			fightParam.sceneDef = SceneDef;
			UIManager.ShowModule("FightSettingPanel2", fightParam);
		}

		public static Boolean HasFormation() {
			return FightManager.formationHandler.HasFormation(59);
		}



		/// <summary>
		/// 队员退出队伍
		/// </summary>
		/// <param name="userid"></param>
		public static void FriendQuitTeam(UInt32 userid) {
			FriendSetTeam(userid, String.Empty);
		}
		/// <summary>
		/// 记录好友的组队状态
		/// </summary>
		/// <param name="userid"></param>
		public static void FriendSetTeam(UInt32 userid, String teamName) {
			if (userid == 0 || ProjectSetting.IsRobot(userid) || userid == UserManager.roleId) {
				return;
			}
			MyFriendInfo info = FriendsManager.GetMyFriendInfo(userid);
			if (info != null) {
				info.passHotData["TeamName"] = teamName;
			}
		}

		/// <summary>
		/// Calls GetMembers, which needs loaded team data, so this has to run before DelTeam clears
		/// it.
		/// </summary>
		public static void FriendAllSetTeam(String teamName) {
			List<FriendTeamMemberInfo> members = GetMembers();
			for (int i = 0; i < members.Count; i++) {
				FriendSetTeam(members[i].userId, teamName);
			}
		}

		/// <summary>
		/// Skips the same ids FriendSetTeam skips (0, robots, the player) before resetting each
		/// remaining member's invite flags.
		/// </summary>
		public static void ClearAllMemberFriendInviteState() {
			List<FriendTeamMemberInfo> members = GetMembers();
			for (int i = 0; i < members.Count; i++) {
				if (members[i].userId == 0 || ProjectSetting.IsRobot(members[i].userId) || members[i].userId == UserManager.roleId) {
					continue;
				}
				ClearFriendInviteState(members[i].userId);
			}
		}

		public static void ClearFriendInviteState(UInt32 userId) {
			MyFriendInfo info = FriendsManager.GetMyFriendInfo(userId);
			if (info != null) {
				info.passHotData["IsInvite"] = "0";
				// IsInvite "0" already makes IsInvited false; the InviteTime value written here is
				// DateTime.MinValue's string form.
				info.passHotData["InviteTime"] = DateTime.MinValue.ToString();
			}
		}

		public static Int32 GetTeamLiveness() {
			Int32 val = 0;
			if (TeamData != null) {
				val = TeamData.Liveness.TeamLiveness;
			}
			return val;
		}
		public static Int32 GetSelfLiveeness() {
			Int32 val = 0;
			if (TeamData != null) {
				val = TeamData.Liveness.SelfLiveness;
			}
			return val;
		}
		public static Int32 GetMaxLiveness() {
			return FriendTeamLivenessPrizeDefined.GetInstance().maxNeedLiveness;
		}
		/// <summary>
		/// setOrAdd true replaces the stored value; false adds to it, with a missing entry starting
		/// at 0. Only additions for the player's own id also raise SelfLiveness. Example: Values[7]
		/// = 10, then SetLiveness(7, 5, false) stores 15, and if 7 is the player, SelfLiveness
		/// grows by 5.
		/// </summary>
		public static void SetLiveness(UInt32 userid, Int32 value, Boolean setOrAdd) {
			if (TeamData == null) {
				return;
			}
			Int32 oldVal;
			bool hasVal = TeamData.Liveness.Values.TryGetValue(userid, out oldVal);

			if (!hasVal) {
				TeamData.Liveness.Values.Add(userid,0);
			}
			TeamData.Liveness.Values[userid] = setOrAdd ? value : oldVal + value;
			if (userid == UserManager.roleId && !setOrAdd) {
				TeamData.Liveness.SelfLiveness += value;
			}
		}
		/// <summary>
		/// Sets the user's liveness to 0 rather than removing the key.
		/// </summary>
		public static void RemoveUserLiveness(UInt32 userid) {
			SetLiveness(userid,0,true);
		}
		public static void ZeroClearLiveness() {
			TeamData?.Liveness?.Reset();
		}
		public static UInt32 GetPrivilegeId() {
			return FriendTeamLivenessPrizeDefined.GetInstance().privilegeAwardId;
		}
		public static Boolean HasPrivilege() {
			// The privilege counts as active while its award's last alter date is not earlier than
			// the current server-local time.
			return AwardManager.GetLastAlterDate(GetPrivilegeId()) >= TimeManager.GetServerLocalDateTime();
		}
		public static AwardTimesInfo GetPrivilegeInfo() {
			return AwardManager.GetExchangeInfo(GetPrivilegeId());
		}
		/// <summary>
		/// With the privilege, a prize can be claimed up to its award limit; without it, only once.
		/// Both cases need team liveness of at least needLiveness. Example: limit 2, claimed 1,
		/// needLiveness 100, team liveness 120: true with the privilege, false without.
		/// </summary>
		public static Boolean CanGetLiveness(FriendTeamLivenessPrizeDefinition def) {
			Boolean hasPrivi = HasPrivilege();
			Int32 liveness = GetTeamLiveness();
			Int32 max = AwardManager.GetAwardLimit(def.awardId);
			Int32 cur = AwardManager.GetTimes(def.awardId);
			if (hasPrivi) {
				return cur < max && !(liveness < def.needLiveness);
			} else {
				return cur < 1 && !(liveness < def.needLiveness);
			}
		}
		/// <summary>
		/// Mirrors CanGetLiveness: with the privilege a prize counts as taken only once the full
		/// limit is used; without it, after one claim.
		/// </summary>
		public static Boolean IsGetedLiveness(FriendTeamLivenessPrizeDefinition def) {
			Boolean hasPrivi = HasPrivilege();
			Int32 max = AwardManager.GetAwardLimit(def.awardId);
			Int32 cur = AwardManager.GetTimes(def.awardId);
			if (hasPrivi) {
				return cur >= max;
			} else {
				return cur > 0;
			}
		}
		#region c4256请求小队信息
		/// <summary>
		/// Rebuilds team data from a c4256 reply, reusing the existing FriendTeamData after Reset.
		/// It then runs the follow-ups and OnTeamDataBack even when the reply had no data, in which
		/// case TeamData stays as it was, possibly null.
		/// </summary>
		public static void ReqTeamData() {
			Action<SpRpcResult> cb = (sp) => {
				if (sp.Data != null && sp.Data.Value != null) {
					if (TeamData == null) {
						TeamData = new FriendTeamData();
					} else {
						TeamData.Reset();
					}

					SpObject value = null;
					// SetName goes through the wrapper, which works here because TeamData was just
					// made non-null.
					value = sp.Data["Name"]; if (value != null) SetName(value.AsString());
					value = sp.Data["Id"]; if (value != null) TeamData.id = value.AsUint();
					value = sp.Data["TeamList"];
					if (value != null) {
						SpObject[] objs = SpUtil.ToSpObjectArray(value);
						for (int i = 0; i < objs.Length; i++) {
							FriendTeamMemberInfo info = new FriendTeamMemberInfo();
							value = objs[i]["UserId"]; if (value != null) info.userId = value.AsUint();
					value = objs[i]["Role"]; if (value != null) info.Role = value.AsByte();
							info.HonorId = objs[i].GetHonorId("HonorId");
					info.TitleId = objs[i].GetTitleId("TitleId");
					value = objs[i]["Level"]; if (value != null) info.Level = value.AsUint();
					value = objs[i]["Nickname"]; if (value != null) info.Nickname = value.AsString();
					value = objs[i]["Time"]; if (value != null) info.time = TimeUtil.ToServerLocalDateTime(value.AsLong());
					info.HeadBorder = objs[i].GetHeadBorder("HeadBorder");
					info.HeadImgId = objs[i].GetHeadImgId("HeadImgId");
							value = objs[i]["Liveness"]; 
							// Members without a UserId are kept out of the liveness table, so
							// nothing is stored under key 0.
							if (value != null && info.userId > 0) {
								SetLiveness(info.userId, value.AsInt(), true);
							}
							AddMember(info);
						}
					}
					// Read after the member loop, the top-level Liveness value sets SelfLiveness
					// directly, independent of the per-member values.
					value = sp.Data["Liveness"]; if (value != null) TeamData.Liveness.SelfLiveness = sp.Data["Liveness"].AsInt();
				}
				// Only a leader whose team still has room fetches the pending join applications.
				if (HasTeam() && !IsFull() && IsLeader(UserManager.roleId)) {
					ReqGetApplyList();
				}
				VirtualDreamlandTeamManager.TryInit();
				HotChatManager.RequestTeamLastChatInfos();
				if (OnTeamDataBack != null) {
					OnTeamDataBack();
				}
			};
			SocketConnection.SendAsyncDiscRetry("c4256", null, cb);
		}
		#endregion

		#region c4249组队/修改小队
		/// <summary>
		/// Create refetches the whole team. ChangeName leaves the local name alone;
		/// TeamMsgChangePush applies names from ChangeName pushes.
		/// </summary>
		public static void ReqTeamOp(FriendTeamTeamOp op, String name) {
			Action<SpRpcResult> cb = (sp) => {
				switch (op) {
					case FriendTeamTeamOp.Create:
						ReqTeamData();
						break;
					case FriendTeamTeamOp.ChangeName:
						break;
				}
				if (OnTeamOpSuccess != null) {
					OnTeamOpSuccess(op, name);
				}
			};
			SpTable param = new SpTable("Name", name, "Type", (Int32)op);
			SocketConnection.SendAsyncDiscRetry("c4249", param, cb);

		}
		#endregion

		#region c4250邀请入队

		public static void ReqInvateFriend(UInt32 userId) {
			// On success the friend is marked as invited, so IsInvited reports true until
			// InviteTimeLimit passes.
			Action<SpRpcResult> cb = (sp) => {
				SocketConnection.RemoveIgnoreError(errorCode_ListFull);
				SocketConnection.RemoveIgnoreError(errorCode_HadTeam);
				SocketConnection.RemoveIgnoreError(errorCode_Invited);
				UIManager.ShowFloatTips(LangDefined.GetText("邀请已发出，请等待对方同意"));
				MyFriendInfo info = FriendsManager.GetMyFriendInfo(userId);
				if (info != null) {
					if (info.passHotData.ContainsKey("IsInvite")) {
						info.passHotData["IsInvite"] = "1";
					} else {
						info.passHotData.Add("IsInvite", "1");
					}
					if (info.passHotData.ContainsKey("InviteTime")) {
						info.passHotData["InviteTime"] = TimeManager.serverLocalTimestamp.ToString();
					} else {
						info.passHotData.Add("InviteTime", TimeManager.serverLocalTimestamp.ToString());
					}
				}
				if (OnInviteFriendSuccess != null) {
					OnInviteFriendSuccess(userId);
				}
			};
			Action<SpRpcResult> errCb = (sp) => {
				SocketConnection.RemoveIgnoreError(errorCode_ListFull);
				SocketConnection.RemoveIgnoreError(errorCode_HadTeam);
				SocketConnection.RemoveIgnoreError(errorCode_Invited);
				// Codes other than the three ignored ones show no tip here; OnInviteFriendError is
				// raised in every case.
				switch (sp.Error) {
					case errorCode_HadTeam:
						UIManager.ShowFloatTips(LangDefined.GetText("对方已经加入另外小队"));
						break;
					case errorCode_ListFull:
						UIManager.ShowFloatTips(LangDefined.GetText("对方邀请列表已满"));
						break;
					case errorCode_Invited:
						UIManager.ShowFloatTips(LangDefined.GetText("已邀请过该好友"));
						break;
					default:
						break;
				}
				if (OnInviteFriendError != null) {
					OnInviteFriendError(userId);
				}
			};
			// These codes are registered as ignored only for the duration of this request, so the
			// generic error display is suppressed and errCb shows its own tip. Both callbacks
			// unregister them again.
			SocketConnection.AddIgnoreError(errorCode_ListFull);
			SocketConnection.AddIgnoreError(errorCode_HadTeam);
			SocketConnection.AddIgnoreError(errorCode_Invited);
			SocketConnection.SendAsyncDiscRetry("c4250", new SpTable("UserId", userId), cb, errCb);
		}
		#endregion

		#region c4251响应邀请操作
		/// <summary>
		/// Success and failure both drop the invite locally. Only an accepted invite refetches the
		/// team.
		/// </summary>
		public static void ReqAcceptInvite(Int32 teamId, bool isAccept) {
			Action<SpRpcResult> cb = (sp) => {
				SocketConnection.RemoveIgnoreError(errorCode_Full);
				SocketConnection.RemoveIgnoreError(errorCode_Dissolve);
				RemoveInvite(teamId);
				if (isAccept) {
					ReqTeamData();
				}

				if (OnInviteAcceptSuccess != null) {
					OnInviteAcceptSuccess(teamId, isAccept);
				}
			};
			Action<SpRpcResult> errCb = (sp) => {
				SocketConnection.RemoveIgnoreError(errorCode_Full);
				SocketConnection.RemoveIgnoreError(errorCode_Dissolve);
				switch (sp.Error) {
					case errorCode_Full:
						UIManager.ShowFloatTips(LangDefined.GetText("小队人员已满"));
						break;
					case errorCode_Dissolve:
						UIManager.ShowFloatTips(LangDefined.GetText("小队已解散"));
						break;
					default:
						break;
				}
				RemoveInvite(teamId);
				if (OnInviteAcceptError != null) {
					OnInviteAcceptError(teamId);
				}
			};
			SocketConnection.AddIgnoreError(errorCode_Full);
			SocketConnection.AddIgnoreError(errorCode_Dissolve);
			SocketConnection.SendAsyncDiscRetry("c4251", new SpTable("TeamId", teamId, "IsAccept", isAccept), cb, errCb);
		}
		#endregion

		#region c4253队长权限操作
		/// <summary>
		/// 队长操作，包括解散队伍、踢人、push给客户端，提示信息,
		/// </summary>
		/// <param name="op"></param>
		/// <param name="userId"></param>
		public static void ReqLeaderOperation(FriendTeamOp op, UInt32 userId) {
			// The member count is taken before the request so the callback can compare it with the
			// count at reply time.
			Int32 count = GetMemberCount();
			if (!CanOp(op)) {
				return;
			}
			Action<SpRpcResult> cb = (sp) => {
				//检查当队员人数小于3人时尝试拉取申请列表并缓存 队长踢人和解散队伍
				if (IsLeader(UserManager.roleId) && count == 3 && GetMemberCount() < 3) {
					ReqGetApplyList();
				}
			};
			SpTable table = new SpTable();
			table.Insert("Type", (Int32)op);

			// UserId is omitted when it is 0, as for operations that name no member.
			if (userId > 0) {
				table.Insert("UserId", userId);
			}
			SocketConnection.SendAsyncDiscRetry("c4253", table, cb);
		}
		#endregion

		#region 队员响应操作c4254
		/// <summary>
		/// The local team is cleared only after the server confirms the quit.
		/// </summary>
		public static void ReqQuit() {
			if (!CanOp(FriendTeamOp.Quit)) {
				return;
			}
			Action<SpRpcResult> cb = (sp) => {
				DelTeam();
				if (OnQuitSuccess != null) {
					OnQuitSuccess();
				}
			};
			SocketConnection.SendAsyncDiscRetry("c4254", null, cb);
		}
		#endregion

		#region 收到邀请4255
		public static void ReqInvationList() {
			// The list is cleared before parsing, so a reply without data leaves it empty when
			// OnInvitationListBack fires.
			Action<SpRpcResult> cb = (sp) => {
				inviteList.Clear();
				if (sp.Data != null) {
					SpObject value = null;
					value = sp.Data["InviteList"];
					if (value != null) {
						SpObject[] objs = SpUtil.ToSpObjectArray(value);
						for (var i = 0; i < objs.Length; i++) {
							FriendTeamInviteInfo info = new FriendTeamInviteInfo();
							// The entry is added before its fields are read; fields absent from
							// the reply keep their defaults.
							inviteList.Add(info);
							value = objs[i]["Id"]; if (value != null) info.id = value.AsInt();
					value = objs[i]["Number"]; if (value != null) info.number = value.AsInt();
					value = objs[i]["Time"]; if (value != null) info.time = TimeUtil.ToServerLocalDateTime(value.AsLong());
					value = objs[i]["Name"]; if (value != null) info.teamName = value.AsString();
					info.leaderInfo.TitleId = objs[i].GetTitleId("LeaderTitleId");
							info.leaderInfo.HonorId = objs[i].GetHonorId("LeaderHonorId");
					value = objs[i]["LeaderLevel"]; if (value != null) info.leaderInfo.Level = value.AsUint();
					value = objs[i]["LeaderName"]; if (value != null) info.leaderInfo.Nickname = value.AsString();
					info.leaderInfo.HeadBorder = objs[i].GetHeadBorder("LeaderHeadBorder");
					info.leaderInfo.HeadImgId = objs[i].GetHeadImgId("LeaderHeadImgId");
						}
					}
				}
				if (OnInvitationListBack!=null) {
					OnInvitationListBack(inviteList);
				}
			};
			SocketConnection.SendAsyncDiscRetry("c4255", null, cb);
		}
		#endregion


		#region 请求领取活跃度奖励c4263
		/// <summary>
		/// PropertyManager.OpenGet runs before the request and ShowItemList in its reply, so items
		/// granted in between are shown together.
		/// </summary>
		public static void ReqGetLivenessAward(FriendTeamLivenessPrizeDefinition def) {
			Action<SpRpcResult> cb = (sp) => {
				PropertyManager.ShowItemList();
				if (OnLivenessPrizeGet!=null) {
					OnLivenessPrizeGet(def);
				}
			};
			PropertyManager.OpenGet();
			SocketConnection.SendAsyncDiscRetry("c4263", new SpTable("Id", def.id), cb);
		}
		#endregion
			#endregion

		#region 推送 
		/// <summary>
		/// OnInvitePush fires right away, before the refetched invite list arrives through
		/// OnInvitationListBack.
		/// </summary>
		private static void NewInvitePush(SpRpcResult sp) {
			ReqInvationList();
			if (OnInvitePush != null) {
				OnInvitePush();
			}
		}

		/// <summary>
		/// Without local team data the whole team is refetched instead of applying the single
		/// joiner.
		/// </summary>
		private static void JoinTeamPush(SpRpcResult sp) {
			if (TeamData == null) {
				ReqTeamData();
				return;
			}
			FriendTeamMemberInfo info = new FriendTeamMemberInfo();
			// The joining user is always recorded with Role 1.
			info.Role = 1;
			SpObject value = null;
			value = sp.Data["UserId"];
			if (value != null) {
				info.userId = value.AsUint();
			}
							info.HeadBorder = sp.Data.GetHeadBorder("HeadBorder");
							info.HeadImgId = sp.Data.GetHeadImgId("HeadImgId");
			value = sp.Data["Nickname"];
			if (value != null) {
				info.Nickname = value.AsString();
			}
			value = sp.Data["Level"];
			if (value != null) {
				info.Level = value.AsUint();
			}
			value = sp.Data["Time"];
			if (value != null) {
				info.time = TimeUtil.ToServerLocalDateTime(value.AsLong());
			}
			// A missing or zero time falls back to the current server-local time.
			if (info.time == default(DateTime)) { 
				info.time = TimeManager.GetServerLocalDateTime();
			}
			info.TitleId = sp.Data.GetTitleId("TitleId");
			info.HonorId = sp.Data.GetHonorId("HonorId");
			value = sp.Data["Accept"];
			// A push without Accept is treated as accepted. Any value other than 1 or 0 changes
			// nothing locally but is still forwarded.
			Int32 accept = 1;
			if (value != null) {
				accept = value.AsInt();
			}
			// Acceptance adds the member and records the team name on that friend. A refusal
			// clears the friend's invite flags so they can be invited again.
			if (accept == 1) {
				AddMember(info);
				FriendSetTeam(info.userId, GetName());
			} else if (accept == 0) {
				MyFriendInfo friend = FriendsManager.GetMyFriendInfo(info.userId);
				if (friend != null) {
					friend.passHotData["IsInvite"] = "0";
					friend.passHotData["InviteTime"] = DateTime.MinValue.ToString();
				}
			}
			if (OnJoinTeamPush != null) {
				OnJoinTeamPush(info);
			}
		}

		/// <summary>
		/// Applies a team change pushed to members. Quit or Kick of the player ends the team
		/// locally. For another member, the member is removed, their friend team name is cleared
		/// and their liveness is zeroed; Quit also resets their invite flags.
		/// </summary>
		private static void TeamMsgChangePush(SpRpcResult sp) {
			tempMsgInfo.Clear();
			SpObject value = null;
			value = sp.Data["Type"];
			if (value != null) {
				tempMsgInfo.Type = (FriendTeamMsgType)value.AsInt();
			}
			value = sp.Data["UserId"];
			if (value != null) {
				tempMsgInfo.userId = value.AsUint();
			}
			value = sp.Data["Name"];
			if (value != null) {
				tempMsgInfo.teamName = value.AsString();
			}
			switch (tempMsgInfo.Type) {
				case FriendTeamMsgType.Quit:
					if (tempMsgInfo.userId == UserManager.roleId) {
						DelTeam();
					} else {
						ClearFriendInviteState(tempMsgInfo.userId);
						RemoveMember(tempMsgInfo.userId);
						FriendQuitTeam(tempMsgInfo.userId);
						//Remove Liveness
						RemoveUserLiveness(tempMsgInfo.userId);
					}
					break;
				case FriendTeamMsgType.Dissolve:
					// Both friend-record updates read the member list, so they must run before
					// DelTeam nulls TeamData.
					FriendAllSetTeam(String.Empty);
					ClearAllMemberFriendInviteState();
					DelTeam();
					break;
				case FriendTeamMsgType.Transfer:
					// Only the leader changes; the previous leader stays a member.
					SetLeader(tempMsgInfo.userId);
					break;
				case FriendTeamMsgType.Kick:
					if (tempMsgInfo.userId == UserManager.roleId) {
						DelTeam();
					} else {
						RemoveMember(tempMsgInfo.userId);
						FriendQuitTeam(tempMsgInfo.userId);
						//Remove Liveness
						RemoveUserLiveness(tempMsgInfo.userId);
					}
					break;
				case FriendTeamMsgType.ChangeName:
					SetName(tempMsgInfo.teamName);
					FriendAllSetTeam(tempMsgInfo.teamName);
					break;
			}
			if (OnTeamMsgChangePush != null) {
				OnTeamMsgChangePush(tempMsgInfo);
			}
		}

		/// <summary>
		/// State values other than 1 and 2 change nothing locally but are still passed to
		/// OnFriendStateChangePush.
		/// </summary>
		private static void FriendStateChangePush(SpRpcResult sp) {
			UInt32 userId = 0;
			String teamName = string.Empty;
			Int32 nState = 0;//1  修改TeamName ， 2 置空TeamName
			if (sp.Data["UserId"] != null) {
				userId = sp.Data["UserId"].AsUint();
			}
			if (sp.Data["TeamName"] != null) {
				teamName = sp.Data["TeamName"].AsString();
			}
			if (sp.Data["State"] != null) {
				nState = sp.Data["State"].AsInt();
			}
			if (nState == 1) {
				FriendSetTeam(userId, teamName);
			} else if (nState == 2) {
				FriendSetTeam(userId, string.Empty);
				ClearFriendInviteState(userId);
			}

			if (OnFriendStateChangePush != null) {
				OnFriendStateChangePush(userId, teamName, nState);
			}

		}
		/// <summary>
		/// The pushed value is added to the user's stored liveness (setOrAdd false), and the same
		/// pushed value is what OnLivenessChangePush receives. A push without a user id only raises
		/// the event.
		/// </summary>
		private static void TaskLivenessChangePush(SpRpcResult sp) {
			UInt32 userId = 0;
			Int32 liveness = 0;
			if (sp.Data["UserId"] != null) {
				userId = sp.Data["UserId"].AsUint();
			}
			if (sp.Data["Liveness"] != null) {
				liveness = sp.Data["Liveness"].AsInt();
			}
			if (userId > 0) {
				SetLiveness(userId, liveness, false);
			}
			if (OnLivenessChangePush != null) {
				OnLivenessChangePush(userId, liveness);
			}
		}
		#endregion

		#region 请求申请列表
		public static Action OnApplyChange;

		private static void DispatchApplyChange() {
			if (OnApplyChange != null) {
				OnApplyChange();
			}
		}
		//过滤超时者
		public static void CheckApplyList() {
			Boolean change = false;
			// Cancelling first ensures at most one pending timeout, whichever path called this.
			Tick.RemoveTimeoutInvoke(TimeoutInvoke);
			DateTime now = TimeManager.GetServerLocalDateTime();
			DateTime timeoutInvoke = DateTime.MaxValue;
			var nowTime = TimeManager.GetServerLocalDateTime();
			// Iterates backwards so RemoveAt does not shift entries that are still to be checked.
			for (var i = applyList.Count - 1; i >= 0; i--) {
				var ti = applyList[i].time.AddSeconds(InviteTimeLimit);
				if (ti <= nowTime) {
					applyList.RemoveAt(i);
					change = true;
				} else {
					if (timeoutInvoke > ti) {
						timeoutInvoke = ti;
					}
				}
			}
			if (timeoutInvoke != DateTime.MaxValue) {
				Double val = (timeoutInvoke - now).TotalSeconds;
				if (val > 0) {
					if (val < 2) {
						val = 2;
					}
					Tick.AddTimeoutInvoke(TimeoutInvoke, (Single)val);
				}
			}
			if (change) {
				DispatchApplyChange();
			}
		}

		private static void TimeoutInvoke() {
			CheckApplyList();
		}


		public static Action<UInt32> OnApplyPush;

		private static void DispatchApplyPush(UInt32 userId) {
			if (OnApplyPush != null) {
				OnApplyPush(userId);
			}
		}

		/// <summary>
		/// A push without UserId is ignored. A repeat application from the same user updates the
		/// existing entry instead of adding a second one.
		/// </summary>
		private static void ApplyPush(SpRpcResult sp) {
			if (sp.Data["UserId"] != null) {
				UInt32 userId = sp.Data["UserId"].AsUint();
				//复用已经存在的申请
				FriendTeamMemberInfo info = applyList.Find(p => {
					return p.userId == userId;

				});
				if (info == null) {
					info = new FriendTeamMemberInfo();
					applyList.Add(info);
				}
				info.userId = userId;
				if (sp.Data["Time"] != null) {
					info.time = TimeUtil.ToServerLocalDateTime(sp.Data["Time"].AsLong());
				}
				info.HonorId = sp.Data.GetHonorId("HonorId");
				info.TitleId = sp.Data.GetTitleId("TitleId");
				if (sp.Data["Level"] != null) {
					info.Level = sp.Data["Level"].AsUint();
				}
				if (sp.Data["Nickname"] != null) {
					info.Nickname = sp.Data["Nickname"].AsString();
				}
							info.HeadBorder = sp.Data.GetHeadBorder("HeadBorder");
							info.HeadImgId = sp.Data.GetHeadImgId("HeadImgId");
				// Re-checking resets the expiry timer, since this entry's time may now be the
				// earliest.
				CheckApplyList();

				DispatchApplyPush(userId);
			}
		}
		public static Action<Byte> OnAddTeamLsitBack;

		private static void DispatchAddTeamLsitBack(Byte type) {
			if (OnAddTeamLsitBack != null) {
				OnAddTeamLsitBack(type);
			}
		}

		/// <summary>
		/// The type chooses which cached list the reply replaces. The search value is sent only
		/// when it is non-empty.
		/// </summary>
		public static void ReqGetTeamList(Byte type, String val = null) {
			Action<SpRpcResult> cb = (result) => {
				List<FriendAddTeamInfo> targetList = addTeamList;
				if (type == AddTeamSearch) {
					targetList = searchTeamList;
				}
				targetList.Clear();
				SpObject[] objs = result.Data.ToArray();

				if (objs != null) {
					for (int i = 0; i < objs.Length; i++) {
						FriendAddTeamInfo info = new FriendAddTeamInfo();
						SpObject teamObj = objs[i];
						if (teamObj["Id"] != null) info.id = teamObj["Id"].AsUint();
						if (teamObj["Name"] != null) info.SetName(teamObj["Name"].AsString());
						if (teamObj["Num"] != null) info.num = teamObj["Num"].AsUint();
						if (teamObj["TeamList"] != null) {
							SpObject[] infos = SpUtil.ToSpObjectArray(teamObj["TeamList"]);
							foreach (SpObject single in infos) {
								FriendTeamMemberInfo member = new FriendTeamMemberInfo();
								if (single["UserId"] != null) member.userId = single["UserId"].AsUint();
								if (single["Role"] != null) member.Role = single["Role"].AsByte();
								member.HonorId = single.GetHonorId("HonorId");
								member.TitleId = single.GetTitleId("TitleId");
								if (single["Level"] != null) member.Level = single["Level"].AsUint();
								if (single["Nickname"] != null) member.Nickname = single["Nickname"].AsString();
								member.HeadBorder = single.GetHeadBorder("HeadBorder");
								member.HeadImgId = single.GetHeadImgId("HeadImgId");
								info.AddMember(member);
							}
						}
						targetList.Add(info);
					}
				}
				DispatchAddTeamLsitBack(type);
			};
			if (String.IsNullOrEmpty(val)) {
				SocketConnection.SendAsyncDiscRetry("c4297", new SpTable("Type", type), cb);
			} else {
				SocketConnection.SendAsyncDiscRetry("c4297", new SpTable("Type", type, "Val", val), cb);
			}

		}

		public static Action OnApplyLsitBack;
		private static void DispatchApplyLsitBack() {
			if (OnApplyLsitBack != null) {
				OnApplyLsitBack();
			}
		}
		/// <summary>
		/// Replaces applyList with the server's list, prunes expired entries and arms the expiry
		/// timer before notifying listeners.
		/// </summary>
		public static void ReqGetApplyList() {
			Action<SpRpcResult> cb = (result) => {
				applyList.Clear();
				if (result.Data["MessageList"] != null) {
					SpObject[] objs = SpUtil.ToSpObjectArray(result.Data["MessageList"]);
					if (objs != null) {
						for (int i = 0; i < objs.Length; i++) {
							SpObject messageObj = objs[i];
							FriendTeamMemberInfo info = new FriendTeamMemberInfo();
							if (messageObj["UserId"] != null) info.userId = messageObj["UserId"].AsUint();
							if (messageObj["Time"] != null) info.time = TimeUtil.ToServerLocalDateTime(messageObj["Time"].AsLong());
							info.HonorId = messageObj.GetHonorId("HonorId");
							info.TitleId = messageObj.GetTitleId("TitleId");
							if (messageObj["Level"] != null) info.Level = messageObj["Level"].AsUint();
							if (messageObj["Nickname"] != null) info.Nickname = messageObj["Nickname"].AsString();
							info.HeadBorder = messageObj.GetHeadBorder("HeadBorder");
							info.HeadImgId = messageObj.GetHeadImgId("HeadImgId");
							applyList.Add(info);
						}
					}
				}
				CheckApplyList();
				DispatchApplyLsitBack();
			};

			SocketConnection.SendAsyncDiscRetry("c4298", null, cb);
		}
		#endregion

		#region 操作申请列表
		//申请加入队伍
		public static Action<UInt32> OnApplyTeamBack;
		private static void DispatchApplyTeamBack(UInt32 teamId) {
			if (OnApplyTeamBack != null) {
				OnApplyTeamBack(teamId);
			}
		}
		/// <summary>
		/// The formation check comes first, so the alert appears even when info is null. A known
		/// error removes the team from addTeamList only; searchTeamList is untouched.
		/// OnApplyTeamBack fires on success and on failure.
		/// </summary>
		public static void ReqApplyTeam(FriendAddTeamInfo info) {
			if (!HasFormation()) {
				AlertInfo alertInfo = new AlertInfo();
				alertInfo.message = LangDefined.GetText("必须先设置小队阵容才能加入队伍");
				alertInfo.OnConfirm = (o) => {
					OpenFormationSettingPanel();
				};
				UIManager.ShowAlert("DefaultConfirmAlertPanel", alertInfo);
				return;
			}
			if (info == null) {
				return;
			}
			Action<SpRpcResult> cb = (result) => {
				SocketConnection.RemoveIgnoreError(errorCode_Full);
				SocketConnection.RemoveIgnoreError(errorCode_Dissolve);
				SocketConnection.RemoveIgnoreError(errorCode_ListFull);
				if (info != null) {
					UIManager.ShowFloatTips(LangDefined.GetText("申请成功"));
					info.isApplay = true;
					DispatchApplyTeamBack(info.id);
				}
			};
			Action<SpRpcResult> errCb = (sp) => {
				SocketConnection.RemoveIgnoreError(errorCode_Full);
				SocketConnection.RemoveIgnoreError(errorCode_Dissolve);
				SocketConnection.RemoveIgnoreError(errorCode_ListFull);
				switch (sp.Error) {
					case errorCode_Full:
						UIManager.ShowFloatTips(LangDefined.GetText("小队人员已满"));
						addTeamList.Remove(info);
						break;
					case errorCode_Dissolve:
						UIManager.ShowFloatTips(LangDefined.GetText("小队已解散"));
						addTeamList.Remove(info);
						break;
					case errorCode_ListFull:
						UIManager.ShowFloatTips(LangDefined.GetText("该小队的申请列表已满"));
						addTeamList.Remove(info);
						break;
					default:
						break;
				}
				DispatchApplyTeamBack(info.id);
			};
			SocketConnection.AddIgnoreError(errorCode_Full);
			SocketConnection.AddIgnoreError(errorCode_Dissolve);
			SocketConnection.AddIgnoreError(errorCode_ListFull);
			SocketConnection.SendAsyncDiscRetry("c4299", new SpTable("Id", info.id), cb, errCb);
		}
		//接受或拒绝申请
		public static Action<UInt32> OnHandleApplyBack;
		private static void DispatchHandleApplyBack(UInt32 userId) {
			if (OnHandleApplyBack != null) {
				OnHandleApplyBack(userId);
			}
		}

		/// <summary>
		/// Needs loaded team data, because the request carries the team id. Only a successful reply
		/// removes the applicant; on error the entry stays and only the event fires.
		/// </summary>
		public static void ReqHandleApplyBack(UInt32 userId, bool isAccept) {
			if (TeamData == null) {
				return;
			}
			Action<SpRpcResult> cb = (result) => {
				FriendTeamMemberInfo info = applyList.Find(p => {
					return p.userId == userId;
				});
				if (info != null) {
					applyList.Remove(info);
				}
				CheckApplyList();
				DispatchHandleApplyBack(userId);
			};
			Action<SpRpcResult> errCb = (result) => {
				DispatchHandleApplyBack(userId);
			};
			SocketConnection.SendAsyncDiscRetry("c4300", new SpTable("Id", TeamData.id, "UserId", userId, "IsAccept", isAccept), cb, errCb);
		}
		#endregion

		private static void UserManager_OnLevelUpgrade(UInt32 oldLevel, UInt32 newLevel) {
			// Unsubscribes before Init, so Init runs only once on the level-up that opens the
			// feature.
			if (IsOpen(false)) {
				UserManager.OnLevelUpgrade -= UserManager_OnLevelUpgrade;
				Init();
			}
		}

		private static void TimeReset(TimeResetType type) {
			// Only the zero-o'clock reset type clears liveness; other reset types are ignored.
			if (type == TimeResetType.Zero) {
				ZeroClearLiveness();
			}
		}
	}
}

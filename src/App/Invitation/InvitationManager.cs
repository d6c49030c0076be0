using System;
using System.Collections.Generic;
using Qingame.Sproto;
using Dalnoro.App.Net;
using Dalnoro.App.TimeDate;
using Dalnoro.App.User;
using Dalnoro.Hotfix;

namespace Dalnoro.App.Invitation
{
    /// <summary>
    /// The invitation (mentor and invitees) state as the server sends it: my code, the mentor I
    /// bound, my invitees, the applications to me and the mentors I may bind. Commands are those
    /// of HotfixCommand's invitation block; the reply fields are named as InvitationApplyInfo
    /// reads a player, and where nothing in the hot-fix names a field the name follows that
    /// naming.
    /// </summary>
    public static class InvitationManager
    {
        public static string code;
        public static UserInfo buidInfo;
        public static bool onceBuild;
        public static bool isGetInfo;
        public static bool isAutomatic;
        public static int delTimes;
        public static DateTime laseTime = DateTime.MinValue;
        public static DateTime refreshTime = DateTime.MinValue;
        public static List<uint> currentStages = new List<uint>();
        public static List<InvitationInfo> infoList = new List<InvitationInfo>();
        public static List<InvitationApplyInfo> applyList = new List<InvitationApplyInfo>();
        public static List<InvitationApplyInfo> masterList = new List<InvitationApplyInfo>();

        public static Action OnInfoInitBack;
        public static Action<bool> OnBuidUserBack;
        public static Action<uint> OnGetAwardBack;
        public static Action<uint> OnDeleteUserBack;
        public static Action<uint> OnApplyUserBack;
        public static Action<uint> OnApplyAddPush;
        public static Action OnApplyListBack;
        public static Action OnMasterListBack;
        public static Action OnAutomatic;

        /// <summary>
        /// I may still bind a mentor while I have none, unless my account is past the invitation
        /// age and level both (the rule InvitationApplyInfo.isCanBuild applies to others).
        /// </summary>
        public static bool isCanBuid
        {
            get
            {
                if (buidInfo != null)
                {
                    return false;
                }
                DateTime created = UserManager.createdTime;
                TimeSpan span = TimeManager.GetServerLocalDateTime() - new DateTime(created.Year, created.Month, created.Day);
                return !(span.TotalDays >= HotProjectDefined.invitationTime && UserManager.level > HotProjectDefined.invitationLevel);
            }
        }

        /// <summary>
        /// Asks for the whole invitation state (c4148) and listens for application pushes
        /// (c2221).
        /// </summary>
        public static void Init()
        {
            SocketConnection.RemoveCommandListener("c2221", OnApplyPush);
            SocketConnection.AddCommandListener("c2221", OnApplyPush);
            SocketConnection.SendAsync("c4148", null, OnInfoBack);
        }

        private static void OnInfoBack(SpRpcResult result)
        {
            SpObject data = result.Data;
            infoList.Clear();
            currentStages.Clear();
            buidInfo = null;
            if (data != null)
            {
                code = data["Code"] != null ? data["Code"].AsString() : null;
                if (data["BuidUser"] != null)
                {
                    buidInfo = ToUserInfo(data["BuidUser"]);
                }
                if (data["OnceBuild"] != null) onceBuild = data["OnceBuild"].AsBoolean();
                if (buidInfo != null) onceBuild = true;
                if (data["Automatic"] != null) isAutomatic = data["Automatic"].AsBoolean();
                if (data["DelTimes"] != null) delTimes = data["DelTimes"].AsInt();
                if (data["LastTime"] != null) laseTime = TimeUtil.ToServerLocalDateTime(data["LastTime"].AsLong());
                if (data["RefreshTime"] != null) refreshTime = TimeUtil.ToServerLocalDateTime(data["RefreshTime"].AsLong());
                if (data["CurrentStages"] != null) currentStages = SpUtil.ToUintList(data["CurrentStages"]);
                if (data["List"] != null)
                {
                    foreach (SpObject item in data["List"].ToSpObjectArray())
                    {
                        infoList.Add(InvitationInfo.CreateFromProto(item));
                    }
                }
            }
            isGetInfo = true;
            OnInfoInitBack?.Invoke();
        }

        private static UserInfo ToUserInfo(SpObject sp)
        {
            return ToUserInfo(InvitationApplyInfo.CreateFromProto(sp));
        }

        private static UserInfo ToUserInfo(InvitationApplyInfo apply)
        {
            UserInfo user = new UserInfo();
            user.userId = apply.userId;
            user.nickName = apply.name;
            user.headId = apply.headId;
            user.headBorderId = apply.headBer;
            user.headPath = apply.headPath;
            user.level = apply.level;
            user.passHotData["TitleId"] = apply.titleId.ToString();
            user.passHotData["HonorId"] = apply.honorId.ToString();
            return user;
        }

        /// <summary>
        /// Binds me to a mentor by code (c4149); a robot mentor has no code and goes by its id.
        /// </summary>
        public static void ReqBuidUser(string code, InvitationApplyInfo info = null)
        {
            SpTable table = new SpTable();
            if (!string.IsNullOrEmpty(code))
            {
                table.Insert("Code", code);
            }
            if (info != null)
            {
                table.Insert("UserId", info.userId);
            }
            SocketConnection.SendAsync("c4149", table, (result) =>
            {
                if (result.Data != null && result.Data["UserId"] != null)
                {
                    buidInfo = ToUserInfo(result.Data);
                }
                else if (info != null)
                {
                    buidInfo = ToUserInfo(info);
                }
                onceBuild = true;
                OnBuidUserBack?.Invoke(true);
            }, (result) =>
            {
                OnBuidUserBack?.Invoke(false);
            });
        }

        /// <summary>
        /// Claims an invitee's waiting gift (pay) or the given achievement rewards (c4150).
        /// </summary>
        public static void ReqGetAward(uint userId, uint pay, uint[] ids = null)
        {
            SpTable table = new SpTable("UserId", userId);
            if (pay > 0)
            {
                table.Insert("Pay", pay);
            }
            if (ids != null)
            {
                table.Insert("Ids", new SpList<uint>(ids));
            }
            SocketConnection.SendAsync("c4150", table, (result) =>
            {
                InvitationInfo info = infoList.Find(p => p.userId == userId);
                if (info != null)
                {
                    if (pay > 0)
                    {
                        info.pay = 0;
                    }
                    if (ids != null)
                    {
                        foreach (uint id in ids)
                        {
                            InvitationAchieveInfo achieve = info.GetAchieve(id);
                            if (achieve != null && !achieve.getList.Contains(id))
                            {
                                achieve.getList.Add(id);
                            }
                        }
                    }
                }
                OnGetAwardBack?.Invoke(userId);
            });
        }

        /// <summary>
        /// Ends the bond with an invitee (c4151); it counts against the deletions allowed.
        /// </summary>
        public static void ReqDeleteUser(uint userId)
        {
            SocketConnection.SendAsync("c4151", new SpTable("UserId", userId), (result) =>
            {
                infoList.RemoveAll(p => p.userId == userId);
                currentStages.Remove(userId);
                delTimes++;
                OnDeleteUserBack?.Invoke(userId);
            });
        }

        /// <summary>
        /// The applications waiting for me (c4172).
        /// </summary>
        public static void ReqApplyList()
        {
            SocketConnection.SendAsync("c4172", null, (result) =>
            {
                applyList = ToApplyList(result.Data);
                OnApplyListBack?.Invoke();
            });
        }

        /// <summary>
        /// Accepts or refuses an application (c4171); an accepted one adds an invitee, so the
        /// invitation state is asked for again.
        /// </summary>
        public static void ReqApplyUser(uint userId, bool isAccept)
        {
            SocketConnection.SendAsync("c4171", new SpTable("UserId", userId, "Accept", isAccept), (result) =>
            {
                applyList.RemoveAll(p => p.userId == userId);
                if (isAccept)
                {
                    laseTime = TimeManager.GetServerLocalDateTime();
                    Init();
                }
                OnApplyUserBack?.Invoke(userId);
            });
        }

        /// <summary>
        /// The mentors I may bind. No command for it shows in the hot-fix ("c4173" is
        /// TaixuMirage_InitInfo_4173), so it has a distinct one of its own, "c4507".
        /// </summary>
        public static void ReqMasterList()
        {
            SocketConnection.SendAsync("c4507", null, (result) =>
            {
                masterList = ToApplyList(result.Data);
                OnMasterListBack?.Invoke();
            });
        }

        /// <summary>
        /// Turns accepting applications automatically on or off (c4506).
        /// </summary>
        public static void ReqAutomatic(bool automatic)
        {
            SocketConnection.SendAsync("c4506", new SpTable("Automatic", automatic), (result) =>
            {
                isAutomatic = automatic;
                OnAutomatic?.Invoke();
            });
        }

        private static void OnApplyPush(SpRpcResult result)
        {
            if (result.Data == null)
            {
                return;
            }
            InvitationApplyInfo info = InvitationApplyInfo.CreateFromProto(result.Data);
            applyList.RemoveAll(p => p.userId == info.userId);
            applyList.Add(info);
            OnApplyAddPush?.Invoke(info.userId);
        }

        private static List<InvitationApplyInfo> ToApplyList(SpObject data)
        {
            List<InvitationApplyInfo> applyInfos = new List<InvitationApplyInfo>();
            if (data != null)
            {
                SpObject[] objs = data.ToArray();
                if (objs != null)
                {
                    foreach (SpObject applyObj in objs)
                    {
                        if (applyObj != null)
                        {
                            applyInfos.Add(InvitationApplyInfo.CreateFromProto(applyObj));
                        }
                    }
                }
            }
            return applyInfos;
        }

        /// <summary>
        /// A new sign-in starts from nothing: the state comes again with Init.
        /// </summary>
        public static void ReLogining()
        {
            SocketConnection.RemoveCommandListener("c2221", OnApplyPush);
            code = null;
            buidInfo = null;
            onceBuild = false;
            isGetInfo = false;
            isAutomatic = false;
            delTimes = 0;
            laseTime = DateTime.MinValue;
            refreshTime = DateTime.MinValue;
            currentStages.Clear();
            infoList.Clear();
            applyList.Clear();
            masterList.Clear();
        }
    }
}

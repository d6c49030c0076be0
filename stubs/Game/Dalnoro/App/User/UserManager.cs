// Stand-in for the client's UserManager: the signed-in player's profile, and a cache of other players.
using System;
using System.Collections.Generic;
using Dalnoro.App.Login;
using Dalnoro.Defined;
using Qingame.Sproto;

namespace Dalnoro.App.User
{
    public class UserManager
    {
        public static uint roleId;
        public static uint serverId;
        public static string nickname;
        public static string headPath;
        public static uint blueDiamond;
        public static long gold;
        public static DateTime createdTime;
        public static bool hideDiamondPanel;
        public static int payDiamondMonth;
        public static byte showDrawId;
        public static byte vipLevel;
        public static byte vipExp;

        private static uint _level;
        private static uint _oldLvShow;
        private static uint _headImgId;
        private static uint _headBorderId;
        private static readonly Dictionary<uint, UserInfo> _userCache = new Dictionary<uint, UserInfo>();

        public static event Action OnLevelExpUpdate;
        public static event Action<uint, uint> OnLevelUpgrade;
        public static event Action<int> OnPayAmountEvent;
        public static event Action OnPropertyUpdate;
        public static event Action<UserInfo> OnUserInfoResult;
        public static event Action OnVipExpUpdate;
        public static event Action<byte> OnVipLevelChanged;

        public static uint level
        {
            get { return _level; }
            set
            {
                uint old = _level;
                _level = value;
                if (old != value && OnLevelUpgrade != null)
                {
                    OnLevelUpgrade(old, value);
                }
            }
        }

        public static uint HeadImgId
        {
            get { return _headImgId; }
            set { _headImgId = value; }
        }

        public static uint HeadBorderId
        {
            get { return _headBorderId; }
            set { _headBorderId = value; }
        }

        public static string signature { get; private set; }

        public static void Initialize(uint roleId, ServerInfo serverInfo, Dictionary<object, SpObject> table)
        {
            UserManager.roleId = roleId;
        }

        public static void OnProperty(SpRpcResult result)
        {
            if (OnPropertyUpdate != null)
            {
                OnPropertyUpdate();
            }
        }

        public static void OnVIP(SpRpcResult result)
        {
            if (OnVipLevelChanged != null)
            {
                OnVipLevelChanged(vipLevel);
            }
        }

        public static void ShowLevelUp(bool isMessage = false)
        {
            _oldLvShow = _level;
        }

        public static bool IsHeadOrBorderOrBackgroundUnLock(CustomizeShowDefinition imgdef)
        {
            return false;
        }

        public static UserInfo GetUserCacheInfo(uint userId)
        {
            UserInfo info;
            return _userCache.TryGetValue(userId, out info) ? info : null;
        }

        public static UserInfo GetUserInfo(uint userId)
        {
            return GetUserCacheInfo(userId);
        }

        public static void RequestUserInfo(uint userId, bool forceRefresh = false, Action<UserInfo> callback = null)
        {
            UserInfo info = GetUserCacheInfo(userId);
            if (info != null && callback != null)
            {
                callback(info);
            }
        }

        public static void ReqSetSignature(string text)
        {
            signature = text;
        }

        public static void DispatchNobleChanged()
        {
        }

        private static void DispatchHeadBorderUpdate(uint id)
        {
        }

        private static void DispatchHeadImgUpdate(uint id)
        {
        }

        private static void DispatchUserInfoResult(UserInfo info)
        {
            if (info != null)
            {
                _userCache[info.userId] = info;
            }
            if (OnUserInfoResult != null)
            {
                OnUserInfoResult(info);
            }
        }

        private static void OnGetUserInfoResult(SpRpcResult result)
        {
        }
    }
}

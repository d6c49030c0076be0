/*
 * Keeps one static instance per throne contest (three-throne all-server and split, six-throne
 * all-server and area) plus one shared curHandler that ThroneNewHelper sets before each screen
 * opens. The two typed properties cast that same field, so at most one of them is non-null, and
 * both are null while curHandler is. GetServerName passes straight through to LoginManager.
 */
using System;
using Dalnoro.App.Login;

namespace Dalnoro.App.ThroneNew
{
    /// <summary>
    /// Holds the four throne handlers and the one the open screens work on. Handlers raise the
    /// Cur*/On* callbacks below only while they are curHandler.
    /// </summary>
    public static class ThroneNewManager
    {
        //三清王座的三个位置
        public const int YuQing = 1;
        public const int ShangQing = 2;
        public const int TaiQing = 3;

        /// <summary>
        /// ThroneNewHelper compares handlers against these fields by reference to choose old or new
        /// layouts and rank visibility, so reassigning one changes which handler those rules match.
        /// </summary>
        public static ThreeThroneNewAllHandler AllServerManager = new ThreeThroneNewAllHandler();
        public static ThreeThroneNewSplitHandler SplitServerManager = new ThreeThroneNewSplitHandler();
        public static SixThroneNewAllHandler SixThroneManager = new SixThroneNewAllHandler();
        public static SixThroneNewAreaHandler SixAreaThroneManager = new SixThroneNewAreaHandler();

        /// <summary>
        /// A public field that can be written directly. SetCurHandler is the route ThroneNewHelper
        /// uses.
        /// </summary>
        public static BaseThroneNewHandler curHandler;

        // Null while the current handler is of the other kind.
        public static BaseThreeThroneNewHandler curThreeHandler
        {
            get { return curHandler as BaseThreeThroneNewHandler; }
        }

        public static BaseSixThroneHandler curSixThroneHandler
        {
            get { return curHandler as BaseSixThroneHandler; }
        }

        /// <summary>
        /// Plain delegate fields, not events: assigning one replaces every earlier listener, and
        /// raising one needs a null check.
        /// </summary>
        public static Action OnCurInitBack;
        public static Action CurSaveFormationBack;
        public static Action CurServerListBack;
        public static Action CurDrawBack;
        public static Action CurRankChangePush;
        public static Action CurRankChange;
        public static Action OnCurFightLogBack;
        public static Action CurThroneHistoryBack;
        public static Action CurAllHistoryBack;
        public static Action<int, bool> OnEnterFightBack;
        public static Action<int> OnEnterFightErro;
        public static Action CurMatchBack;
        public static Action<int> OnRefreshCd;
        public static Action OnReqSelfFightLogBack;
        public static Action<uint> OnGoodThrone;

        public static void SetCurHandler(BaseThroneNewHandler handler)
        {
            // Raises no notification, so views learn of the change only by reading curHandler
            // again.
            curHandler = handler;
        }

        public static string GetServerName(uint serverId)
        {
            return LoginManager.GetServerName(serverId);
        }
    }
}

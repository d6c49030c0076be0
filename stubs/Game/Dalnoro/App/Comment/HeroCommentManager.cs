// Stand-in for the client's HeroCommentManager: keeps what it is given and hands it back.
using System;
using System.Collections.Generic;

namespace Dalnoro.App.Comment
{
    public class HeroCommentManager
    {
        public static void ReqMySelfLike()
        { }
        private static void DispatchReqMySelfLike(object p0)
        { }
        private static List<uint> _likedIdList = new List<uint>();
        public static bool canLoadNextPage;
        public static void Clear()
        { }
        public static int GetCommentCount()
        { return default; }
        public static HeroCommentInfo GetLastInfo()
        { return default; }
        public static bool HasComment(uint p0)
        { return default; }
        public static List<HeroCommentInfo> heroCommentList = new List<HeroCommentInfo>();
        public static bool isReqLikeList;
        public static event Action<uint> OnDeleteHeroComment;
        public static event Action<bool> OnReqHeroComment;
        public static event Action OnReqMySelfLike;
        public static event Action OnSendHeroComment;
        public static void ReqHeroComment(uint p0, int p1, int p2, bool p3 = default)
        { }
        public static List<uint> talkIdList = new List<uint>();
    }
}

// Stand-in for the client's HeroCommentManager: the comments on a hero, loaded by pages, and the player's own likes.
// The comment request's command and its answer's keys (List of Id, Content) are the stand-in's own (src names none).
// Left empty: ReqMySelfLike (src's patch replaces it and does not call it).
using System;
using System.Collections.Generic;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Dalnoro.App.Comment
{
    public class HeroCommentManager
    {
        public const string CommentCommand = "hero.comment";

        public static void ReqMySelfLike()
        { }
        private static void DispatchReqMySelfLike()
        {
            OnReqMySelfLike?.Invoke();
        }
        private static List<uint> _likedIdList = new List<uint>();
        public static bool canLoadNextPage;
        public static void Clear()
        {
            heroCommentList.Clear();
            _likedIdList.Clear();
            talkIdList.Clear();
            isReqLikeList = false;
            canLoadNextPage = false;
        }
        public static int GetCommentCount()
        {
            return heroCommentList.Count;
        }
        public static HeroCommentInfo GetLastInfo()
        {
            return heroCommentList.Count > 0 ? heroCommentList[heroCommentList.Count - 1] : null;
        }
        // Whether the player has commented on the hero.
        public static bool HasComment(uint unitId)
        {
            return talkIdList.Contains(unitId);
        }
        public static List<HeroCommentInfo> heroCommentList = new List<HeroCommentInfo>();
        public static bool isReqLikeList;
        public static event Action<uint> OnDeleteHeroComment;
        public static event Action<bool> OnReqHeroComment;
        public static event Action OnReqMySelfLike;
        public static event Action OnSendHeroComment;
        // One page of count comments from offset; a refresh replaces the list, else the page is added to it.
        public static void ReqHeroComment(uint unitId, int offset, int count, bool isRefresh = false)
        {
            SocketConnection.SendAsync(CommentCommand, new SpTable("UnitId", unitId, "Offset", offset, "Count", count), result =>
            {
                if (isRefresh)
                {
                    heroCommentList.Clear();
                }
                SpObject[] list = SpUtil.ToSpObjectArray(result.Data["List"]);
                foreach (SpObject obj in list)
                {
                    heroCommentList.Add(new HeroCommentInfo { id = obj["Id"].AsUint(), content = obj["Content"] != null ? obj["Content"].AsString() : string.Empty });
                }
                canLoadNextPage = list.Length >= count;
                OnReqHeroComment?.Invoke(isRefresh);
            });
        }
        public static List<uint> talkIdList = new List<uint>();
    }
}

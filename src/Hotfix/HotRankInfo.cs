/*
 * Replaces RankInfo parsing. ParseExtend copies likes, title and honor ids into passHotData and
 * fills in a default head border. CreateFromProto parses both ARENA_ONE_THIRD and ARENA_ONE_SINGLE
 * with the ARENA_ONE layout, builds NEW_TEAM_ARENA entries itself from a pooled RankInfo, and
 * sends every other type to the replaced parser.
 */
using Qingame.Sproto;
using Dalnoro.App.Rank;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using Dalnoro.Enums;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(RankInfo))]
    class HotRankInfo
    {
        private static wxb.Hotfix __Hotfix_CreateFromProto;

        [ReplaceFunction]
        public static void ParseExtend(RankInfo info, SpObject obj, RankType type)
        {
            // Likes is stored as a string; when the field is absent, any earlier value in
            // passHotData stays.
            if (obj["Likes"] != null)
            {
                info.passHotData["Likes"] = obj["Likes"].AsInt().ToString();
            }
            // A zero head border is replaced by the project's default border id.
            if (info.headBorder == 0)
            {
                info.headBorder = ProjectDefined.GetInstance().headBorderId;
            }
            // The title and honor ids are always written, whatever UserUtil returns.
            info.passHotData["TitleId"] = UserUtil.GetTitleId(obj).ToString(); //称号
            info.passHotData["HonorId"] = UserUtil.GetHonorId(obj).ToString(); //认证Id
        }

        [ReplaceFunction]
        public static RankInfo CreateFromProto(SpObject obj, RankType type)
        {
            RankInfo info = null;
            // The info is parsed with ARENA_ONE as its type, and this method does not change the
            // returned info's type.
            if (type == RankType.ARENA_ONE_THIRD || type == RankType.ARENA_ONE_SINGLE)
            {
                info = __Hotfix_CreateFromProto.Invoke(null, obj, RankType.ARENA_ONE)
                                                             as RankInfo;
            }
            else if (type == RankType.NEW_TEAM_ARENA)
            {
                return ParseNewTeamArenaRankInfo(obj);
            }
            else
            {
                info = __Hotfix_CreateFromProto.Invoke(null, obj, type)
                                                          as RankInfo;
            }
            return info;

        }

        private static RankInfo ParseNewTeamArenaRankInfo(SpObject obj)
        {
            // Each field below is copied only when present in obj; fields that are absent are left
            // as the pooled object holds them.
            RankInfo info = Qingame.Utils.Pool.PoolCache.GetObject<RankInfo>();
            if (obj["UserId"] != null)
            {
                info.userId = obj["UserId"].AsUint();
            }
            if (obj["Rank"] != null)
            {
                info.rank = obj["Rank"].AsUint();
            }
            if (obj["Score"] != null)
            {
                info.score = obj["Score"].AsUint();
            }
            if (obj["Name"] != null)
            {
                info.name = obj["Name"].AsString();
            }
            if (obj["Str1"] != null)
            {
                info.str1 = obj["Str1"].AsString();
            }
            // Finishes with the instance's ParseExtend on the same protocol object.
            info.ParseExtend(obj);
            return info;

        }
    }
}

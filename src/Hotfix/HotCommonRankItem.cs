using Dalnoro.App.Rank;
using Dalnoro.Defined;
using Dalnoro.Mount;
using wxb;

namespace Dalnoro.Hotfix
{
    /// <summary>
    /// Replaces CommonRankItem.ShowRank so a rank can carry its own group id.
    /// </summary>
    [ReplaceType(typeof(global::CommonRankItem))]
    [AutoInitAndRelease]
    internal class HotCommonRankItem
    {
        static wxb.Hotfix __Hotfix_ShowRank;

        [ReplaceFunction]
        public static void ShowRank(global::CommonRankItem source, RankInfo info)
        {
            __Hotfix_ShowRank.Invoke(source, info);
            // The group is initialised only when "ShowRank" is present. The string is parsed to
            // uint, and the private _rankGroup field is assumed to be non-null.
            if (info.passHotData.TryGetValue("ShowRank", out string groupIdStr))
            {
                uint groupId = groupIdStr.ToUInt32();
                RankGroup rankGroup = global::ClassPrivateTool.GetPrivateField(source, "_rankGroup") as RankGroup;
                rankGroup.Init(groupId);
            }
        }
    }
}

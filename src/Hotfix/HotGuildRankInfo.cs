/*
 * Builds a GuildRankInfo from one server rank entry, copying each field only when it is present,
 * so absent numeric fields stay at their defaults. HeadPath falls back to an empty string, and a
 * missing head id or border falls back to the ProjectDefined defaults. The server's "Blood" value
 * becomes hurt, and the title and honor ids are read through UserUtil.
 */
using Qingame.Sproto;
using Dalnoro.App.Util;
using Dalnoro.Defined;
using wxb;

namespace Dalnoro.Hotfix
{
    [AutoInitAndRelease]
    [ReplaceType(typeof(GuildRankInfo))]
    class HotGuildRankInfo
    {

        [ReplaceFunction]
        public static GuildRankInfo CreateFromProto(SpObject obj)
        {
            GuildRankInfo _info = new GuildRankInfo();
            if (obj["Id"] != null)
            {
                _info.id = obj["Id"].AsUint();
            }
            if (obj["Name"] != null)
            {
                _info.name = obj["Name"].AsString();
            }
            if (obj["ServerId"] != null)
            {
                _info.serverId = obj["ServerId"].AsUint();
            }
            if (obj["HeadId"] != null)
            {
                _info.headId = obj["HeadId"].AsUint();
            }

            if (obj["HeadBorder"] != null)
            {
                _info.headBorder = obj["HeadBorder"].AsUint();
            }

            _info.headPath = obj["HeadPath"] != null ? obj["HeadPath"].AsString() : string.Empty;
            // These checks run after parsing, so an explicit 0 from the server is treated like a
            // missing field and replaced by the default.
            if (_info.headId == 0)
            {
                _info.headId = ProjectDefined.GetInstance().headImgId;
            }

            if (_info.headBorder == 0)
            {
                _info.headBorder = ProjectDefined.GetInstance().headBorderId;
            }
            if (obj["Blood"] != null)
            {
                _info.hurt = obj["Blood"].AsLong();
            }
            if (obj["Time"] != null)
            {
                _info.time = obj["Time"].AsLong();
            }
            if (obj["Level"] != null)
            {
                _info.level = obj["Level"].AsInt();
            }
            _info.titleId = UserUtil.GetTitleId(obj, "TitleId");
            _info.honorId = UserUtil.GetHonorId(obj, "HonorId");
            return _info;
        }

    }
}

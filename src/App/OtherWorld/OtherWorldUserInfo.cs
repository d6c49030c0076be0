/*
 * Holds another player's display and position data read from a protocol object, and fills gaps
 * with defaults. Create substitutes project defaults when the head image, head border or model id
 * is missing or 0. The boxId and tagDef getters resolve lazily. boxId falls back to the current
 * start definition's box. tagDef looks up the position whose boxId matches tagBoxId in the map
 * definition passed to Create.
 */
using Qingame.Sproto;
using Dalnoro.Defined;

namespace Dalnoro.App.OtherWorld
{
    public class OtherWorldUserInfo
    {
        public uint userId;
        public uint level;
        public string nickname;
        public uint headImgId;
        public uint headBorder;
        public string headPath;
        public uint titleId;
        public uint honorId;
        public long bossHurt;
        public uint _boxId;
        public uint boxId
        {
            get
            {
                // An unset box falls back to the start definition's box and caches it. If that
                // definition is null, the value stays 0 and the lookup repeats on the next read.
                if (_boxId == 0)
                {
                    var nowDef = OtherWorldManager.GetNowDefStartId();
                    if (nowDef != null)
                    {
                        _boxId = nowDef.boxId;
                    }
                }
                return _boxId;
            }
            set { _boxId = value; }
        }
        public uint modelId;
        public Dalnoro.Defined.OtherWorldMapDefinition mapDef;

        private Dalnoro.Defined.OtherWorldMapPosDefinition _tagDef;
        public Dalnoro.Defined.OtherWorldMapPosDefinition tagDef
        {
            get
            {
                // A tagBoxId of 0 always clears the cached definition and returns null.
                if (tagBoxId == 0)
                {
                    _tagDef = null;
                }
                else if ((_tagDef == null) || (_tagDef.boxId != tagBoxId))
                {
                    // The lookup runs again when tagBoxId changes, but only if a map definition
                    // was supplied.
                    if (mapDef != null)
                    {
                        _tagDef = mapDef.data.posList.Find(p => { return p.boxId == tagBoxId; });
                    }
                }

                
                return _tagDef;
            }
        }
        public uint tagBoxId;
        public static OtherWorldUserInfo Create(SpObject spObject, Dalnoro.Defined.OtherWorldMapDefinition mapDef)
        {
            OtherWorldUserInfo info = new OtherWorldUserInfo();
            info.mapDef = mapDef;
            if (spObject["UserId"] != null) { info.userId = spObject["UserId"].AsUint(); }
            if (spObject["Level"] != null) { info.level = spObject["Level"].AsUint(); }
            if (spObject["Nickname"] != null) { info.nickname = spObject["Nickname"].AsString(); }
            if (spObject["HeadImgId"] != null) { info.headImgId = spObject["HeadImgId"].AsUint(); }
            // A missing or 0 head image becomes the project default, so the field is never 0 after
            // Create unless that default is 0.
            if (info.headImgId == 0)
            {
                info.headImgId = ProjectDefined.GetInstance().headImgId;
            }
            if (spObject["HeadBorder"] != null) { info.headBorder = spObject["HeadBorder"].AsUint(); }
            if (info.headBorder == 0)
            {
                info.headBorder = ProjectDefined.GetInstance().headBorderId;
            }
            if (spObject["TitleId"] != null) { info.titleId = spObject["TitleId"].AsUint(); }
            if (spObject["HonorId"] != null) { info.honorId = spObject["HonorId"].AsUint(); }
            // Written to the backing field directly, so a missing or 0 BoxId leaves the boxId
            // getter to apply its fallback on first read.
            if (spObject["BoxId"] != null) { info._boxId = spObject["BoxId"].AsUint(); }
            if (spObject["ModelId"] != null) { info.modelId = spObject["ModelId"].AsUint(); }
            if (info.modelId == 0)
            {
                info.modelId = Hotfix.HotProjectDefined.modelId;
            }
            if (spObject["TagBoxId"] != null) { info.tagBoxId = spObject["TagBoxId"].AsUint(); }
            if (spObject["BossHurt"] != null) { info.bossHurt = spObject["BossHurt"].AsLong(); }
            return info;
        }
    }
}

// Stand-in for the client's GuildResearchHandler: the guild's research levels by camp, and the research request
// ("guildResearch.research" is the stand-in's own command: src names none for it).
// Left empty: GuildResearchReset, Initialize (src's patches replace them and do not call them); DispatchGuildResearchInfo
// (no listener in src: the client's views listen).
using System.Collections.Generic;
using System;
using Dalnoro.App.Net;
using Qingame.Sproto;

namespace Dalnoro.App.Guild
{
    public class GuildResearchHandler
    {
        private List<GuildResearchInfo> _list = new List<GuildResearchInfo>();

        public void GuildResearchReset(bool isPro, byte pro)
        {
        }

        public void Initialize()
        {
        }

        private void DispatchGuildResearchInfo()
        {
        }

        private void DispatchGuildResearchReset(byte pro, bool isPro)
        {
            OnGuildResearchResetBack?.Invoke(pro, isPro);
        }

        public event Action<byte, uint, uint> OnReqGuildResearchBack;
        public event Action<byte, bool> OnGuildResearchResetBack;

        public List<GuildResearchInfo> list
        {
            get { return _list; }
        }

        public List<GuildResearchLevelInfo> GetLevelInfoList(byte pro)
        {
            GuildResearchInfo info = GetCampInfo(pro);
            return info != null ? info.levelList : null;
        }

        public GuildResearchInfo GetCampInfo(byte pro)
        {
            return _list.Find(p => p.pro == pro);
        }

        // The research raised to level; on the answer its level is kept and OnReqGuildResearchBack raised.
        public void ReqGuildResearch(byte pro, uint researchId, uint level)
        {
            SocketConnection.SendAsync("guildResearch.research", new SpTable("Pro", pro, "ResearchId", researchId, "Level", level), result =>
            {
                GuildResearchLevelInfo info = GetLevelInfoList(pro)?.Find(p => p.researchId == researchId);
                if (info != null)
                {
                    info.level = level;
                }
                OnReqGuildResearchBack?.Invoke(pro, researchId, level);
            });
        }
    }
}

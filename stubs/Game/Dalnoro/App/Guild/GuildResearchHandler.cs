// Stand-in for the client's GuildResearchHandler: a plain class; its patched methods have plain bodies.
using System.Collections.Generic;
using System;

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

        private void DispatchGuildResearchReset(object arg0, bool arg1)
        {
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

        // The request goes to the server; its answer comes back through OnReqGuildResearchBack.
        public void ReqGuildResearch(byte pro, uint researchId, uint level)
        {
        }
    }
}

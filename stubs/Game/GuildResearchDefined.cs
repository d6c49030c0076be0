// Stand-in for the client's GuildResearchDefined: the guild research tables, by profession and research id.
using System.Collections.Generic;
using Dalnoro.Defined;

public class GuildResearchDefined
{
    private static GuildResearchDefined _instance;
    private readonly Dictionary<byte, List<GuildResearchDefinition>> _researchDefDic = new Dictionary<byte, List<GuildResearchDefinition>>();
    private readonly List<GuildResearchShowDefinition> _showList = new List<GuildResearchShowDefinition>();

    public static GuildResearchDefined GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuildResearchDefined();
        }
        return _instance;
    }

    public Dictionary<byte, List<GuildResearchDefinition>> GetResarchDefDic()
    {
        return _researchDefDic;
    }

    public List<GuildResearchDefinition> GetResearchDefList(byte pro)
    {
        List<GuildResearchDefinition> list;
        return _researchDefDic.TryGetValue(pro, out list) ? list : null;
    }

    public GuildResearchShowDefinition GetResearchShowDef(byte pro, uint researchId)
    {
        return _showList.Find(p => p.pro == pro && p.researchId == researchId);
    }
}

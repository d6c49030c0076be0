// Stand-in for the client's GuildIconDefined: the guild icon table, looked up by icon id.
using System.Collections.Generic;
using Dalnoro.Defined;

public class GuildIconDefined
{
    private static GuildIconDefined _instance;
    private readonly Dictionary<uint, GuildIconDefinition> _dict = new Dictionary<uint, GuildIconDefinition>();

    public static GuildIconDefined GetInstance()
    {
        if (_instance == null)
        {
            _instance = new GuildIconDefined();
        }
        return _instance;
    }

    public GuildIconDefinition GetDefinition(uint id)
    {
        GuildIconDefinition def;
        return _dict.TryGetValue(id, out def) ? def : null;
    }

    public List<GuildIconDefinition> list
    {
        get { return new List<GuildIconDefinition>(_dict.Values); }
    }
}

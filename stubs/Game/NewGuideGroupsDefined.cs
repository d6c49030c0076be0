// Stand-in for the client's guide group definitions: the ones it was given, by id.
using System.Collections.Generic;
using Dalnoro.Defined;

public class NewGuideGroupsDefined
{
    private static NewGuideGroupsDefined _instance;

    public readonly Dictionary<uint, GuideGroupDefinition> groups = new Dictionary<uint, GuideGroupDefinition>();

    public static NewGuideGroupsDefined GetInstance()
    {
        return _instance ?? (_instance = new NewGuideGroupsDefined());
    }

    public GuideGroupDefinition GetDefinition(uint id)
    {
        GuideGroupDefinition def;
        groups.TryGetValue(id, out def);
        return def;
    }
}

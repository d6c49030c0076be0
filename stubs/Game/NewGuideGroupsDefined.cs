// Stand-in for the client's guide group definitions: the ones read from its config table, by id. The table's config file name
// appears nowhere in src: Table is the stand-in's own.
using System.Collections.Generic;
using Dalnoro.Defined;

public class NewGuideGroupsDefined
{
    public const string Table = "guideGroup";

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

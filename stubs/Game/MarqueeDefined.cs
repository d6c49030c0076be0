// Stand-in for the client's MarqueeDefined: the definitions it was given, by id.
// Its config file name (Table) appears nowhere in src: the stand-in's own.
using System.Collections.Generic;
using Dalnoro.Defined;

public class MarqueeDefined
{
    public const string Table = "marquee";

    private static MarqueeDefined _instance;

    public readonly List<MarqueeDefinition> list = new List<MarqueeDefinition>();

    public static MarqueeDefined GetInstance()
    {
        return _instance ?? (_instance = new MarqueeDefined());
    }

    public MarqueeDefinition GetMarqueeDefinition(uint key)
    {
        return list.Find(d => d.id == key);
    }
}

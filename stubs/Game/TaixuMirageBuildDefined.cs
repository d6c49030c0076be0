// Stand-in for the client's mirage building definitions: the buildings and their levels it was given.
using System.Collections.Generic;
using Dalnoro;

public class TaixuMirageBuildDefined
{
    private static TaixuMirageBuildDefined _instance;

    public readonly List<TaixuMirageBuildDefinition> list = new List<TaixuMirageBuildDefinition>();
    public readonly List<TaixuMirageBuildLvDefinition> levelList = new List<TaixuMirageBuildLvDefinition>();

    public static TaixuMirageBuildDefined GetInstance()
    {
        return _instance ?? (_instance = new TaixuMirageBuildDefined());
    }

    public TaixuMirageBuildDefinition GetDef(uint id)
    {
        return list.Find(d => d.id == id);
    }

    public TaixuMirageBuildLvDefinition GetLevelDef(uint id, uint level)
    {
        return levelList.Find(d => d.id == id && d.level == level);
    }

    // At the top level when no level above it is defined.
    public bool IsMax(uint id, uint level)
    {
        return GetLevelDef(id, level + 1) == null;
    }
}

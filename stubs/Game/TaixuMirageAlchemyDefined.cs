// Stand-in for the client's mirage alchemy recipes: the ones it was given, by id.
using System.Collections.Generic;
using Dalnoro.App.TaixuMirage;

public class TaixuMirageAlchemyDefined
{
    private static TaixuMirageAlchemyDefined _instance;

    public readonly List<TaixuMirageAlchemyDefinition> Defs = new List<TaixuMirageAlchemyDefinition>();

    public static TaixuMirageAlchemyDefined GetInstance()
    {
        return _instance ?? (_instance = new TaixuMirageAlchemyDefined());
    }

    public TaixuMirageAlchemyDefinition GetDef(uint id)
    {
        return Defs.Find(d => d.id == id);
    }
}

// Stand-in for the client's jump definitions: the "go to" entries it was given, by id. The table's config file name appears
// nowhere in src: Table is the stand-in's own.
using System.Collections.Generic;
using Dalnoro.Defined;

public class PanelGoToDefined
{
    public const string Table = "panelGoTo";

    private static PanelGoToDefined _instance;

    public readonly List<PanelGoToDefinition> list = new List<PanelGoToDefinition>();

    public static PanelGoToDefined GetInstance()
    {
        return _instance ?? (_instance = new PanelGoToDefined());
    }

    public PanelGoToDefinition GetDefinition(long id)
    {
        return list.Find(d => d.id == id);
    }
}

// Stand-in for the client's NewPlayerTipsDefined: the help-tips table, its groups looked up by type.
using System.Collections.Generic;
using Dalnoro.Defined;

public class NewPlayerTipsDefined
{
    private static NewPlayerTipsDefined _instance;
    private readonly List<NewPlayerTipsGroupDefinition> _groupList = new List<NewPlayerTipsGroupDefinition>();

    public static NewPlayerTipsDefined GetInstance()
    {
        if (_instance == null)
        {
            _instance = new NewPlayerTipsDefined();
        }
        return _instance;
    }

    public NewPlayerTipsGroupDefinition GetGroupDefByType(int type)
    {
        return _groupList.Find(p => p.type == type);
    }
}

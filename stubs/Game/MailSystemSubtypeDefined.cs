// Stand-in for the client's MailSystemSubtypeDefined: the definitions it was given, by id.
using System.Collections.Generic;
using Dalnoro.App;

public class MailSystemSubtypeDefined
{
    private static MailSystemSubtypeDefined _instance;

    public readonly List<MailSystemSubtypeDefinition> list = new List<MailSystemSubtypeDefinition>();

    public static MailSystemSubtypeDefined GetInstance()
    {
        return _instance ?? (_instance = new MailSystemSubtypeDefined());
    }

    public MailSystemSubtypeDefinition GetDefinition(uint key)
    {
        return list.Find(d => d.id == key);
    }
}

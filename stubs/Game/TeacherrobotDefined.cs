// Stand-in for the client's TeacherrobotDefined: the definitions it was given, by userId.
using System.Collections.Generic;

public class TeacherrobotDefined
{
    private static TeacherrobotDefined _instance;

    public readonly List<TeacherrobotDefinition> list = new List<TeacherrobotDefinition>();

    public static TeacherrobotDefined GetInstance()
    {
        return _instance ?? (_instance = new TeacherrobotDefined());
    }

    public TeacherrobotDefinition GetDef(uint key)
    {
        return list.Find(d => d.userId == key);
    }
}

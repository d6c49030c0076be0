// Stand-in for the client's copy helper: a shallow copy of an object.
using System.Reflection;

public static class CopyUtil
{
    private static object PriCopyOjbect(object source)
    {
        if (source == null)
        {
            return null;
        }
        MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        return clone.Invoke(source, null);
    }
}

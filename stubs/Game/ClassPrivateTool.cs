// Stand-in for the client's ClassPrivateTool: reflection helpers that read, write and call non-public members.
using System;
using System.Reflection;

public static class ClassPrivateTool
{
    private const BindingFlags Instance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
    private const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;

    private static FieldInfo FindField(Type type, string name, BindingFlags flags)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(name, flags | BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f;
            }
        }
        return null;
    }

    private static PropertyInfo FindProperty(Type type, string name, BindingFlags flags)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            PropertyInfo p = t.GetProperty(name, flags | BindingFlags.DeclaredOnly);
            if (p != null)
            {
                return p;
            }
        }
        return null;
    }

    private static object Invoke(Type type, object target, string name, BindingFlags flags, object[] args)
    {
        if (args == null)
        {
            args = new object[0];
        }
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
            {
                object[] call;
                if (m.Name == name && !m.IsGenericMethodDefinition && TryBind(m.GetParameters(), args, out call))
                {
                    try
                    {
                        return m.Invoke(target, call);
                    }
                    catch (TargetInvocationException e)
                    {
                        throw e.InnerException ?? e;
                    }
                }
            }
        }
        throw new MissingMethodException(type.FullName, name);
    }

    private static bool TryBind(ParameterInfo[] ps, object[] args, out object[] call)
    {
        call = null;
        if (args.Length > ps.Length)
        {
            return false;
        }
        object[] result = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++)
        {
            Type pt = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
            if (i < args.Length)
            {
                if (args[i] == null ? pt.IsValueType && Nullable.GetUnderlyingType(pt) == null : !pt.IsInstanceOfType(args[i]))
                {
                    return false;
                }
                result[i] = args[i];
            }
            else if (ps[i].HasDefaultValue)
            {
                result[i] = ps[i].DefaultValue;
            }
            else
            {
                return false;
            }
        }
        call = result;
        return true;
    }

    // Plain forms for callers that import the class with `using static` (which leaves extension methods out of simple-name lookup).
    public static object GetPrivateField(object obj, string name)
    {
        return GetPrivateField(obj, name, null);
    }

    public static void SetPrivateField(object obj, string name, object value)
    {
        SetPrivateField(obj, name, value, null);
    }

    public static object GetPrivateField(this object obj, string name, Type type = null)
    {
        FieldInfo f = FindField(type ?? obj.GetType(), name, Instance);
        return f != null ? f.GetValue(obj) : null;
    }

    public static T GetPrivateField<T>(this object obj, string name)
    {
        object value = GetPrivateField(obj, name, null);
        return value is T t ? t : default(T);
    }

    public static void SetPrivateField(this object obj, string name, object value, Type type = null)
    {
        FieldInfo f = FindField(type ?? obj.GetType(), name, Instance);
        if (f == null)
        {
            throw new MissingFieldException((type ?? obj.GetType()).FullName, name);
        }
        f.SetValue(obj, value);
    }

    public static object GetPrivateProperty(this object obj, string name)
    {
        PropertyInfo p = FindProperty(obj.GetType(), name, Instance);
        return p != null ? p.GetValue(obj) : null;
    }

    // index: an indexed property's index values, as for PropertyInfo.SetValue.
    public static void SetPrivateProperty(this object obj, string name, object value, object[] index = null)
    {
        PropertyInfo p = FindProperty(obj.GetType(), name, Instance);
        if (p == null)
        {
            throw new MissingMemberException(obj.GetType().FullName, name);
        }
        p.SetValue(obj, value, index);
    }

    public static object CallPrivateMethod(this object obj, string name, params object[] args)
    {
        return Invoke(obj.GetType(), obj, name, Instance, args);
    }

    public static object CallPrivateMethod(this object obj, Type type, string name, params object[] args)
    {
        return Invoke(type, obj, name, Instance, args);
    }

    public static object CallpublicMethod(this object obj, string name, params object[] args)
    {
        return Invoke(obj.GetType(), obj, name, Instance, args);
    }

    public static object CallPublicMethod(this object obj, Type type, string name, params object[] args)
    {
        return Invoke(type, obj, name, Instance, args);
    }

    public static object CallStaticMethod(this Type type, string name, params object[] args)
    {
        return Invoke(type, null, name, Static, args);
    }

    // The listeners of a static event, read from its backing field of the same name.
    public static Delegate[] GetStaticObjectEventList(this Type type, string name)
    {
        Delegate d = GetStaticNoPublicField(type, name) as Delegate;
        return d != null ? d.GetInvocationList() : null;
    }

    public static object GetStaticNoPublicField(this Type type, string name)
    {
        FieldInfo f = FindField(type, name, Static);
        return f != null ? f.GetValue(null) : null;
    }

    public static void SetStaticNoPublicField(this Type type, string name, object value)
    {
        FieldInfo f = FindField(type, name, Static);
        if (f == null)
        {
            throw new MissingFieldException(type.FullName, name);
        }
        f.SetValue(null, value);
    }

    public static object GetStaticNoPublicProperty(this Type type, string name)
    {
        PropertyInfo p = FindProperty(type, name, Static);
        return p != null ? p.GetValue(null) : null;
    }

    public static void SetStaticNoPublicProperty(this Type type, string name, object value)
    {
        PropertyInfo p = FindProperty(type, name, Static);
        if (p == null)
        {
            throw new MissingMemberException(type.FullName, name);
        }
        p.SetValue(null, value);
    }

    public static Delegate GetDelegate(Type delegateType, string methodName, Type targetType, object target = null)
    {
        MethodInfo invoke = delegateType.GetMethod("Invoke");
        Type[] types = Array.ConvertAll(invoke.GetParameters(), p => p.ParameterType);
        for (Type t = targetType; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(methodName, (target == null ? Static : Instance) | BindingFlags.DeclaredOnly, null, types, null);
            if (m != null)
            {
                return target == null ? Delegate.CreateDelegate(delegateType, m) : Delegate.CreateDelegate(delegateType, target, m);
            }
        }
        return null;
    }
}

// Stand-in for wxb's loader: routes the client's methods to the hot-fix's replacements (Harmony), fills the __Hotfix_ fields, runs Init/Release.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using HarmonyLib;

namespace wxb
{
    public static class HotfixLoader
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance | BindingFlags.DeclaredOnly;
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static;

        static Harmony harmony;
        static readonly Dictionary<RuntimeMethodHandle, MethodInfo> routes = new Dictionary<RuntimeMethodHandle, MethodInfo>();
        static readonly List<Type> autoTypes = new List<Type>();
        static readonly List<FieldInfo> filled = new List<FieldInfo>();
        // Wrappers (replacements that call the very method they replace, with no field): [replacement, copy of the original] by id.
        static readonly List<MethodInfo[]> wrappers = new List<MethodInfo[]>();
        static readonly Dictionary<RuntimeMethodHandle, int> wrapperOf = new Dictionary<RuntimeMethodHandle, int>();
        [ThreadStatic] static HashSet<int> running;
        static ModuleBuilder bodies;
        static int bodyCount;

        // What the last Load found wrong (also written to the console): patches with no client method to route, failed Inits.
        public static readonly List<string> problems = new List<string>();

        public static Assembly loaded { get; private set; }

        // The host calls this once it has loaded the hot-fix assembly; a hot-fix loaded before is released first.
        public static List<string> Load(Assembly hotfix)
        {
            if (loaded != null)
            {
                Release();
            }
            problems.Clear();
            loaded = hotfix;
            hotMgr.replace = (client, name, replacement) => Replace(client, name, replacement, null);
            Type[] types;
            try
            {
                types = hotfix.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                types = e.Types.Where(t => t != null).ToArray();
                foreach (Exception x in e.LoaderExceptions.Where(x => x != null).Distinct())
                {
                    Report("type not loaded: " + x.Message);
                }
            }
            foreach (Type type in types)
            {
                try
                {
                    ReplaceTypeAttribute replace = type.GetCustomAttribute<ReplaceTypeAttribute>(false);
                    if (replace != null)
                    {
                        Patch(type, replace.type);
                    }
                }
                catch (Exception e)
                {
                    Report(type.FullName + ": " + e.Message);
                }
            }
            foreach (Type type in types.Where(t => t.IsDefined(typeof(AutoInitAndReleaseAttribute), false)))
            {
                autoTypes.Add(type);
                Call(type, "Init");
            }
            return problems;
        }

        // The host calls this before it unloads the hot-fix: Release runs, the client's methods get their own bodies back.
        public static void Release()
        {
            for (int i = autoTypes.Count - 1; i >= 0; i--)
            {
                Call(autoTypes[i], "Release");
            }
            harmony?.UnpatchAll(harmony.Id);
            foreach (FieldInfo field in filled)
            {
                field.SetValue(null, null);
            }
            harmony = null;
            routes.Clear();
            wrappers.Clear();
            wrapperOf.Clear();
            autoTypes.Clear();
            filled.Clear();
            loaded = null;
        }

        static void Patch(Type patch, Type client)
        {
            if (client == null)
            {
                Report(patch.FullName + ": ReplaceType names no client class");
                return;
            }
            foreach (MethodInfo method in patch.GetMethods(All))
            {
                ReplaceFunctionAttribute function = method.GetCustomAttribute<ReplaceFunctionAttribute>(false);
                if (function == null)
                {
                    continue;
                }
                string fieldName = function.fieldName ?? "__Hotfix_" + method.Name;
                FieldInfo field = patch.GetField(fieldName, Statics);
                if (field != null && field.FieldType != typeof(Hotfix))
                {
                    field = null;
                }
                if (field == null && function.fieldName != null)
                {
                    Console.WriteLine("wxb: note: " + patch.FullName + "." + method.Name + " names " + fieldName + ", which it does not hold");
                }
                if (field != null && filled.Contains(field))
                {
                    Report(patch.FullName + "." + fieldName + " would hold the originals of two methods: give each its own field");
                    field = null;
                }
                Replace(client, method.Name, method, field);
            }
        }

        // Routes client's method `name` (the overload that fits the replacement) to replacement, and puts its original in field;
        // with no field (hotMgr.ReplaceFunc) it overrules an earlier route.
        internal static bool Replace(Type client, string name, MethodInfo replacement, FieldInfo field)
        {
            string where = replacement.DeclaringType.FullName + "." + replacement.Name;
            string why;
            MethodInfo original = Find(client, name, replacement, out why);
            if (original == null)
            {
                Report(where + ": " + why);
                return false;
            }
            harmony ??= new Harmony("wxb.hotfix");
            if (routes.TryGetValue(original.MethodHandle, out MethodInfo other))
            {
                if (field != null)
                {
                    Report(where + ": " + Name(original) + " is already replaced by " + other.DeclaringType.FullName + "." + other.Name);
                    return false;
                }
                harmony.Unpatch(original, HarmonyPatchType.Transpiler, harmony.Id);
            }
            try
            {
                routes[original.MethodHandle] = replacement;
                wrapperOf.Remove(original.MethodHandle);
                if (field == null && PatchProcessor.ReadMethodBody(replacement).Any(p => p.Value is MethodBase m && m.MethodHandle == original.MethodHandle))
                {
                    wrapperOf[original.MethodHandle] = wrappers.Count;
                    wrappers.Add(new[] { replacement, Copy(original) });
                }
                harmony.Patch(original, transpiler: new HarmonyMethod(typeof(HotfixLoader).GetMethod(nameof(Route), Statics)));
                // The copy is made once the original is routed, so that its calls of the original reach the replacement.
                if (field != null)
                {
                    field.SetValue(null, new Hotfix(original, Copy(original)));
                    filled.Add(field);
                }
                return true;
            }
            catch (Exception e)
            {
                routes.Remove(original.MethodHandle);
                wrapperOf.Remove(original.MethodHandle);
                Report(where + ": " + Name(original) + " cannot be routed: " + e.Message);
                return false;
            }
        }

        // The client's method that the replacement stands for: same name, declared on client; an instance method's replacement takes the instance first.
        static MethodInfo Find(Type client, string name, MethodInfo replacement, out string why)
        {
            MethodInfo[] candidates = client.GetMethods(All).Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
            if (candidates.Length == 0)
            {
                Type owner = client.BaseType;
                while (owner != null && owner.GetMethods(All).All(m => m.Name != name))
                {
                    owner = owner.BaseType;
                }
                why = client.FullName + " has no method " + name + (owner == null ? "" : " of its own (only its base " + owner.FullName + " has)");
                return null;
            }
            int best = 0;
            List<MethodInfo> found = new List<MethodInfo>();
            foreach (MethodInfo candidate in candidates)
            {
                int score = Fit(client, candidate, replacement);
                if (score > best)
                {
                    best = score;
                    found.Clear();
                }
                if (score == best && score > 0)
                {
                    found.Add(candidate);
                }
            }
            why = found.Count == 0
                ? "no " + client.FullName + "." + name + " fits its parameters (" + string.Join(", ", candidates.Select(Name)) + ")"
                : "fits more than one of " + string.Join(", ", found.Select(Name));
            return found.Count == 1 ? found[0] : null;
        }

        // 0: does not fit; higher: a closer fit (same types beat assignable ones, an instance method beats a static one).
        static int Fit(Type client, MethodInfo original, MethodInfo replacement)
        {
            Type[] from = Parameters(original);
            Type[] to = replacement.GetParameters().Select(p => p.ParameterType).ToArray();
            if (from.Length != to.Length)
            {
                return 0;
            }
            int score = 4;
            for (int i = 0; i < from.Length; i++)
            {
                Type a = !original.IsStatic && i == 0 && client.IsValueType ? client : from[i];
                if (a == to[i] || (i == 0 && from[i] == to[i]))
                {
                    continue;
                }
                if (a.IsByRef || to[i].IsByRef || !to[i].IsAssignableFrom(a))
                {
                    return 0;
                }
                score = 2;
            }
            Type r = original.ReturnType;
            Type q = replacement.ReturnType;
            if (r != q && r != typeof(void) && !r.IsAssignableFrom(q) && q != typeof(object))
            {
                return 0;
            }
            if (r != q)
            {
                score = 2;
            }
            return score + (original.IsStatic ? 0 : 1);
        }

        static Type[] Parameters(MethodInfo method)
        {
            IEnumerable<Type> types = method.GetParameters().Select(p => p.ParameterType);
            if (!method.IsStatic)
            {
                Type self = method.DeclaringType;
                types = new[] { self.IsValueType ? self.MakeByRefType() : self }.Concat(types);
            }
            return types.ToArray();
        }

        // Harmony transpiler: the client's method body becomes a call of its replacement with the same arguments.
        static IEnumerable<CodeInstruction> Route(IEnumerable<CodeInstruction> instructions, MethodBase original)
        {
            MethodInfo method = (MethodInfo)original;
            MethodInfo replacement = routes[method.MethodHandle];
            Type[] from = Parameters(method);
            Type[] to = replacement.GetParameters().Select(p => p.ParameterType).ToArray();
            List<CodeInstruction> code = new List<CodeInstruction>();
            if (wrapperOf.TryGetValue(method.MethodHandle, out int id))
            {
                // A wrapper: the arguments go as an object[] to Wrapped, which runs the replacement or, inside it, the original.
                code.Add(new CodeInstruction(OpCodes.Ldc_I4, id));
                code.Add(new CodeInstruction(OpCodes.Ldc_I4, from.Length));
                code.Add(new CodeInstruction(OpCodes.Newarr, typeof(object)));
                for (int i = 0; i < from.Length; i++)
                {
                    Type a = from[i].IsByRef ? from[i].GetElementType() : from[i];
                    code.Add(new CodeInstruction(OpCodes.Dup));
                    code.Add(new CodeInstruction(OpCodes.Ldc_I4, i));
                    code.Add(CodeInstruction.LoadArgument(i));
                    if (from[i].IsByRef)
                    {
                        code.Add(new CodeInstruction(OpCodes.Ldobj, a));
                    }
                    Convert(code, a, typeof(object));
                    code.Add(new CodeInstruction(OpCodes.Stelem_Ref));
                }
                code.Add(new CodeInstruction(OpCodes.Call, typeof(HotfixLoader).GetMethod(nameof(Wrapped), Statics)));
                if (method.ReturnType == typeof(void))
                {
                    code.Add(new CodeInstruction(OpCodes.Pop));
                }
                Convert(code, typeof(object), method.ReturnType);
                code.Add(new CodeInstruction(OpCodes.Ret));
                return code;
            }
            for (int i = 0; i < from.Length; i++)
            {
                code.Add(CodeInstruction.LoadArgument(i));
                Type a = from[i];
                if (a.IsByRef && !to[i].IsByRef)
                {
                    a = a.GetElementType();
                    code.Add(new CodeInstruction(OpCodes.Ldobj, a));
                }
                Convert(code, a, to[i]);
            }
            code.Add(new CodeInstruction(OpCodes.Call, replacement));
            if (method.ReturnType == typeof(void) && replacement.ReturnType != typeof(void))
            {
                code.Add(new CodeInstruction(OpCodes.Pop));
            }
            else
            {
                Convert(code, replacement.ReturnType, method.ReturnType);
            }
            code.Add(new CodeInstruction(OpCodes.Ret));
            return code;
        }

        // Runs wrapper id's replacement; a call of its method made while the replacement runs on this thread runs the original instead.
        static object Wrapped(int id, object[] args)
        {
            running ??= new HashSet<int>();
            if (!running.Add(id))
            {
                return wrappers[id][1].Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            try
            {
                return wrappers[id][0].Invoke(null, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            finally
            {
                running.Remove(id);
            }
        }

        static void Convert(List<CodeInstruction> code, Type from, Type to)
        {
            if (from == to || to == typeof(void))
            {
                return;
            }
            if (from.IsValueType && !to.IsValueType)
            {
                code.Add(new CodeInstruction(OpCodes.Box, from));
            }
            else if (to.IsValueType)
            {
                code.Add(new CodeInstruction(OpCodes.Unbox_Any, to));
            }
            else if (!to.IsAssignableFrom(from))
            {
                code.Add(new CodeInstruction(OpCodes.Castclass, to));
            }
        }

        // A static copy of the original's body (the instance first), which Harmony's reverse patch fills in.
        static MethodInfo Copy(MethodInfo original)
        {
            bodies ??= AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("wxb.Originals"), AssemblyBuilderAccess.Run)
                .DefineDynamicModule("wxb.Originals");
            TypeBuilder type = bodies.DefineType("Original" + ++bodyCount, TypeAttributes.Public | TypeAttributes.Abstract | TypeAttributes.Sealed);
            MethodBuilder method = type.DefineMethod(original.Name, MethodAttributes.Public | MethodAttributes.Static, original.ReturnType, Parameters(original));
            ILGenerator il = method.GetILGenerator();
            il.Emit(OpCodes.Ldnull);
            il.Emit(OpCodes.Throw);
            MethodInfo standin = type.CreateType().GetMethod(original.Name);
            Harmony.ReversePatch(original, new HarmonyMethod(standin));
            return standin;
        }

        static void Call(Type type, string name)
        {
            MethodInfo method = type.GetMethod(name, Statics | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            try
            {
                method?.Invoke(null, null);
            }
            catch (TargetInvocationException e)
            {
                Report(type.FullName + "." + name + " failed: " + e.InnerException);
            }
        }

        static string Name(MethodInfo method)
        {
            return (method.IsStatic ? "static " : "") + method.DeclaringType.Name + "." + method.Name
                + "(" + string.Join(", ", method.GetParameters().Select(p => p.ParameterType.Name)) + ")";
        }

        static void Report(string problem)
        {
            problems.Add(problem);
            Console.WriteLine("wxb: " + problem);
        }
    }
}

// Stand-in for wxb's Hotfix: holds a client method's original body so that its replacement can still call it.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace wxb
{
    public class Hotfix
    {
        public readonly MethodInfo method;
        readonly MethodInfo body;

        public Hotfix(MethodInfo method, MethodInfo body)
        {
            this.method = method;
            this.body = body;
        }

        // Runs the original (not the replacement); source is the instance, ignored for a static method.
        public object Invoke(object source, params object[] args)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (args == null)
            {
                args = new object[parameters.Length == 1 ? 1 : 0];
            }
            else if (parameters.Length == 1 && (args.GetType() != typeof(object[])
                || (args.Length != 1 && parameters[0].ParameterType.IsInstanceOfType(args))))
            {
                // One array argument that C# took for the params array.
                args = new object[] { args };
            }
            object[] call = args;
            if (!method.IsStatic)
            {
                call = new object[args.Length + 1];
                call[0] = source;
                Array.Copy(args, 0, call, 1, args.Length);
            }
            try
            {
                return body.Invoke(null, call);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
            finally
            {
                if (call != args)
                {
                    Array.Copy(call, 1, args, 0, args.Length);
                }
            }
        }
    }
}

using System.Reflection;
using System.Threading;

namespace DalnoVan.Known.Objects.Framework
{
    /// <summary>
    /// Runs a method, found by name, on a new background thread or on a control's thread.
    /// </summary>
    public static class ThreadCaller
    {
        /// <summary>
        /// Calls the named method of target on the thread of the control and waits for it.
        /// </summary>
        public static object Synchronize(System.ComponentModel.ISynchronizeInvoke control, object target, BindingFlags flags, string methodName, object[] arguments)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, flags);
            System.Func<object> call = () => method.Invoke(target, arguments);
            return control.InvokeRequired ? control.Invoke(call, null) : call();
        }

        /// <summary>
        /// Finds a public or non-public instance method.
        /// </summary>
        public const BindingFlags InstanceMethodFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static Thread CallThreadedMethod(object target, string methodName, params object[] arguments)
        {
            return CallThreadedMethod(target, InstanceMethodFlags, methodName, arguments);
        }

        public static Thread CallThreadedMethod(object target, BindingFlags flags, string methodName, object[] arguments)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, flags);
            Thread thread = new Thread(() => method.Invoke(target, arguments));
            thread.IsBackground = true;
            thread.Name = methodName;
            thread.Start();
            return thread;
        }
    }
}

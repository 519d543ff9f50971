using System.Reflection;
using System.Threading;

namespace DalnoVan.Known.Objects.Framework
{
    /// <summary>
    /// Runs a method, found by name, on a new background thread.
    /// </summary>
    public static class ThreadCaller
    {
        public static Thread CallThreadedMethod(object target, string methodName, params object[] arguments)
        {
            MethodInfo method = target.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            Thread thread = new Thread(() => method.Invoke(target, arguments));
            thread.IsBackground = true;
            thread.Name = methodName;
            thread.Start();
            return thread;
        }
    }
}

/*
 * Routes exceptions to handlers: ExceptionCatcher keeps one handler per exception type, and Catch
 * uses the one for the exception's runtime type or its nearest registered base type, else
 * DefaultExceptionHandler, else writes message and exception to standard error. Register and Find
 * share the dictionary under a lock, so they may run on different threads.
 */
using System;
using System.Collections.Generic;

namespace DalnoVan.Common.ExceptionHandling
{
    public delegate void ExceptionHandlerDelegate(Exception exceptionInstance, string message, params object[] args);

    /// <summary>
    /// Sends an exception to the handler registered for its type (or the nearest base type),
    /// else to the default handler.
    /// </summary>
    public static class ExceptionHandler
    {
        private static readonly ExceptionCatcher catcher = new ExceptionCatcher();

        public static ExceptionHandlerDelegate DefaultExceptionHandler { get; set; }

        public static ExceptionCatcher Catcher
        {
            get { return catcher; }
        }

        public static void Catch(Exception exception, string message, params object[] args)
        {
            // E.g. with a handler for IOException only, a FileNotFoundException reaches it through
            // the base-type walk.
            ExceptionHandlerDelegate handler = catcher.Find(exception.GetType()) ?? DefaultExceptionHandler;
            if (handler == null)
            {
                // args are not applied to message on this path.
                Console.Error.WriteLine("{0}: {1}", message, exception);
                return;
            }
            handler(exception, message, args);
        }
    }

    /// <summary>
    /// The handlers registered per exception type.
    /// </summary>
    public class ExceptionCatcher
    {
        private readonly Dictionary<Type, ExceptionHandlerDelegate> handlers = new Dictionary<Type, ExceptionHandlerDelegate>();

        public void Register(Type exceptionType, ExceptionHandlerDelegate handler)
        {
            lock (handlers)
            {
                // Registering a type again replaces its handler.
                handlers[exceptionType] = handler;
            }
        }

        internal ExceptionHandlerDelegate Find(Type exceptionType)
        {
            lock (handlers)
            {
                // Walks up to Object, so a handler registered for Exception catches everything and
                // the default is never reached.
                for (Type type = exceptionType; type != null; type = type.BaseType)
                {
                    ExceptionHandlerDelegate handler;
                    if (handlers.TryGetValue(type, out handler))
                    {
                        return handler;
                    }
                }
            }
            return null;
        }
    }
}

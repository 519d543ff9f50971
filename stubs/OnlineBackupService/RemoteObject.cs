// Part of the stand-in for the local backup service: base of the objects it hosts. The events of
// an object's interfaces go to the client sinks registered with it, in order, on one thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting;
using System.Threading;
using DalnoVan.Remoting.Client.Interfaces;

namespace OnlineBackupService
{
    internal abstract class RemoteObject : MarshalByRefObject, IRemoteEventSource
    {
        private static readonly BlockingCollection<System.Action> events = StartEventThread();
        private readonly List<IRemoteEventSink> sinks = new List<IRemoteEventSink>();

        protected RemoteObject()
        {
            foreach (Type contract in GetType().GetInterfaces())
            {
                foreach (EventInfo info in contract.GetEvents())
                {
                    info.AddEventHandler(this, Forwarder(info));
                }
            }
        }

        private static BlockingCollection<System.Action> StartEventThread()
        {
            BlockingCollection<System.Action> queue = new BlockingCollection<System.Action>();
            Thread thread = new Thread(() =>
            {
                foreach (System.Action raise in queue.GetConsumingEnumerable())
                {
                    raise();
                }
            });
            thread.IsBackground = true;
            thread.Start();
            return queue;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public virtual void Subscribe(IRemoteEventSink sink)
        {
            lock (sinks)
            {
                // Sinks are compared by reference: Equals on a proxy would call a client that may be gone.
                if (!sinks.Any(s => ReferenceEquals(s, sink)))
                {
                    sinks.Add(sink);
                }
            }
        }

        public void Unsubscribe(IRemoteEventSink sink)
        {
            lock (sinks)
            {
                sinks.RemoveAll(s => ReferenceEquals(s, sink));
            }
        }

        /// <summary>
        /// A handler of the event's type that passes its arguments to Forward.
        /// </summary>
        private Delegate Forwarder(EventInfo info)
        {
            ParameterExpression[] parameters = info.EventHandlerType.GetMethod("Invoke").GetParameters()
                .Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            Expression call = Expression.Call(
                Expression.Constant(this),
                typeof(RemoteObject).GetMethod("Forward", BindingFlags.NonPublic | BindingFlags.Instance),
                Expression.Constant(info.Name),
                Expression.NewArrayInit(typeof(object), parameters.Select(p => Expression.Convert(p, typeof(object)))));
            return Expression.Lambda(info.EventHandlerType, call, parameters).Compile();
        }

        /// <summary>
        /// Raises a question on the client sinks and waits for the first answer; the fallback when
        /// no client listens or none answers in time.
        /// </summary>
        protected object Ask(string question, TimeSpan timeout, object fallback, params object[] data)
        {
            lock (sinks)
            {
                if (sinks.Count == 0)
                {
                    return fallback;
                }
            }
            RemoteAnswer answer = new RemoteAnswer();
            Forward(question, new object[] { answer }.Concat(data).ToArray());
            return answer.Wait(timeout, fallback);
        }

        private void Forward(string eventName, object[] arguments)
        {
            IRemoteEventSink[] current;
            lock (sinks)
            {
                current = sinks.ToArray();
            }
            events.Add(() =>
            {
                foreach (IRemoteEventSink sink in current)
                {
                    try
                    {
                        sink.Raise(eventName, arguments);
                    }
                    catch (Exception e)
                    {
                        // A client that is gone no longer gets events; a failing handler keeps them.
                        if (e is SocketException || e is RemotingException)
                        {
                            lock (sinks)
                            {
                                sinks.RemoveAll(s => ReferenceEquals(s, sink));
                            }
                        }
                    }
                }
            });
        }
    }
}

using System;
using System.Collections.Generic;

namespace DalnoVan.Known.Objects.Framework
{
    /// <summary>
    /// One instance of T per process, created on first use through T's constructor (public or not).
    /// A class may also derive from Singleton of itself.
    /// </summary>
    public class Singleton<T> where T : class
    {
        private static readonly object sync = new object();
        private static T instance;

        protected Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (sync)
                    {
                        if (instance == null)
                        {
                            instance = (T)Activator.CreateInstance(typeof(T), true);
                        }
                    }
                }
                return instance;
            }
        }
    }

    /// <summary>
    /// Hands out the same instances as Singleton of T.
    /// </summary>
    public static class SingletonManager
    {
        public static T Get<T>() where T : class
        {
            return Singleton<T>.Instance;
        }
    }
}

/*
 * Three generic holders, each handing out one lazily created instance of T per closed generic
 * type, so DoubleCheckSingleton<Foo> and Singleton<Foo> hold different objects.
 * DoubleCheckSingleton builds its instance under a lock. The other two rely on the runtime running
 * a nested class's static initializer exactly once.
 */
using System;

namespace Dorvitec.Core
{
    /// <summary>
    /// Double-Singleton
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public sealed class DoubleCheckSingleton<T> where T : class, new()
    {
        static volatile T instance;
        static object _locker = new object();

        public static T Instance
        {
            get { return GetInstance(); }
        }

        DoubleCheckSingleton() { }

        public static T GetInstance()
        {
            // The outer check skips the lock once the instance exists. The inner check stops a
            // thread that waited on the lock from creating a second instance.
            if (instance == null)
            {
                lock (_locker)
                {
                    if (instance == null)
                    {
                        instance = Activator.CreateInstance(typeof(T)) as T;
                    }
                }
            }
            return instance;
        }
        
    }
    public sealed class Singleton<T> where T : class
    {
        Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                return Singleton<T>.GetInstance();
            }
        }

        public static T GetInstance()
        {
            try
            {
                return LazyHolder.Instance;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        static class LazyHolder
        {
            /// <summary>
            /// The initializer runs once, no later than the first read. If construction throws, the
            /// runtime wraps the error in TypeInitializationException, and every later access fails
            /// the same way.
            /// </summary>
            public static T Instance = Reflect.Construct(typeof(T)) as T;
        }
    }

    /// <summary>
    /// classKey is never used as a value; it only produces separate closed types. So
    /// Singleton&lt;Foo, A&gt; and Singleton&lt;Foo, B&gt; each keep their own Foo.
    /// </summary>
    public sealed class Singleton<T, classKey> where T : class
    {
        Singleton()
        {
        }

        public static T Instance
        {
            get
            {
                return Singleton<T, classKey>.GetInstance();
            }
        }

        public static T GetInstance()
        {
            return LazyHolder.Instance;
        }

        static class LazyHolder
        {
            public static T Instance = Activator.CreateInstance(typeof(T)) as T;
        }
    }
}

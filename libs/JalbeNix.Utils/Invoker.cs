using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;

namespace JalbeNix.Utils
{
    /// <summary>
    /// Wraps an event handler so that it runs on the thread that created the wrapper (the UI
    /// thread) when that thread has a synchronization context; without one it runs at once on the
    /// raising thread. Wrapping the same handler twice gives the same wrapper, so a handler added
    /// through a wrapper can be removed through a new one.
    /// </summary>
    public abstract class InvokerBase
    {
        private static readonly Dictionary<Delegate, InvokerBase> s_Cache = new Dictionary<Delegate, InvokerBase>();
        private readonly SynchronizationContext m_Context = SynchronizationContext.Current;
        private readonly ConditionalWeakTable<Type, Delegate> m_Converted = new ConditionalWeakTable<Type, Delegate>();

        protected static T Get<T>(Delegate handler, Func<T> create) where T : InvokerBase
        {
            lock (s_Cache)
            {
                if (!s_Cache.TryGetValue(handler, out var invoker))
                {
                    invoker = create();
                    s_Cache.Add(handler, invoker);
                }
                return (T)invoker;
            }
        }

        protected void Run(Action call)
        {
            if (m_Context == null || m_Context == SynchronizationContext.Current)
            {
                call();
            }
            else
            {
                m_Context.Post(_ => call(), null);
            }
        }

        /// <summary>
        /// The wrapper as a delegate of another type with the same parameters, e.g. a
        /// PropertyChangedEventHandler.
        /// </summary>
        public TDelegate As<TDelegate>() where TDelegate : class
        {
            return (TDelegate)(object)m_Converted.GetValue(typeof(TDelegate), t => Delegate.CreateDelegate(t, this, "Invoke"));
        }
    }

    public sealed class Invoker : InvokerBase
    {
        private readonly Action m_Handler;
        private readonly Action m_Wrapper;

        private Invoker(Action handler) { m_Handler = handler; m_Wrapper = Invoke; }

        public void Invoke() => Run(() => m_Handler());

        public static explicit operator Invoker(Action handler) => Get(handler, () => new Invoker(handler));
        public static implicit operator Action(Invoker invoker) => invoker.m_Wrapper;
    }

    public sealed class Invoker<T> : InvokerBase
    {
        private readonly Action<T> m_Handler;
        private readonly Action<T> m_Wrapper;

        private Invoker(Action<T> handler) { m_Handler = handler; m_Wrapper = Invoke; }

        public void Invoke(T arg) => Run(() => m_Handler(arg));

        public static explicit operator Invoker<T>(Action<T> handler) => Get(handler, () => new Invoker<T>(handler));
        public static implicit operator Action<T>(Invoker<T> invoker) => invoker.m_Wrapper;
    }

    public sealed class Invoker<T1, T2> : InvokerBase
    {
        private readonly Action<T1, T2> m_Handler;
        private readonly Action<T1, T2> m_Wrapper;

        private Invoker(Action<T1, T2> handler) { m_Handler = handler; m_Wrapper = Invoke; }

        public void Invoke(T1 arg1, T2 arg2) => Run(() => m_Handler(arg1, arg2));

        public static explicit operator Invoker<T1, T2>(Action<T1, T2> handler) => Get(handler, () => new Invoker<T1, T2>(handler));
        public static implicit operator Action<T1, T2>(Invoker<T1, T2> invoker) => invoker.m_Wrapper;
    }

    public sealed class Invoker<T1, T2, T3> : InvokerBase
    {
        private readonly Action<T1, T2, T3> m_Handler;
        private readonly Action<T1, T2, T3> m_Wrapper;

        private Invoker(Action<T1, T2, T3> handler) { m_Handler = handler; m_Wrapper = Invoke; }

        public void Invoke(T1 arg1, T2 arg2, T3 arg3) => Run(() => m_Handler(arg1, arg2, arg3));

        public static explicit operator Invoker<T1, T2, T3>(Action<T1, T2, T3> handler) => Get(handler, () => new Invoker<T1, T2, T3>(handler));
        public static implicit operator Action<T1, T2, T3>(Invoker<T1, T2, T3> invoker) => invoker.m_Wrapper;
    }
}

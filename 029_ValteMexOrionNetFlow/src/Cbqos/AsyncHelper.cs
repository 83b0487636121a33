/*
 * Runs delegates on the .NET thread pool without waiting for them. FireAsync splits a multicast
 * delegate into its handlers and queues each one separately, so the handlers run concurrently and
 * in no fixed order.
 */
using System;
using System.Threading;
using ValteMex.Netflow.Common;

namespace ValteMex.Orion.NetFlow.Cbqos
{
    class AsyncHelper
    {
        public static void FireAndForget(Delegate d, params object[] args)
        {
            Target target = new Target(d, args);
            ThreadPool.QueueUserWorkItem(target.ExecuteDelegate);
        }

        class Target
        {
            readonly Delegate TargetDelegate;
            readonly object[] Args;
            public Target(Delegate d, object[] args)
            {
                TargetDelegate = d;
                Args = args;
            }

            public void ExecuteDelegate(object o)
            {
                // Pool threads are reused, so each run sets the configured UI culture again before
                // the handler is invoked.
                LocaleHelper.UseUICultureFromConfiguration(Thread.CurrentThread);
                // Args must match the delegate's parameters in count and type, or DynamicInvoke
                // throws.
                TargetDelegate.DynamicInvoke(this.Args);
            }
        }

        // used to fire event handlers asynchronously
        public static void FireAsync(Delegate del, params object[] args)
        {
            Delegate tempEvent = del;
            if (null != tempEvent)
            {
                Delegate[] eventHandlerList = tempEvent.GetInvocationList();
                foreach (Delegate eventHandler in eventHandlerList)
                {
                    FireAndForget(eventHandler, args);
                }
            }
        }
    }

}

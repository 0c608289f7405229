/*
 * Collects work from any thread and runs it on the thread that calls Process, within a time budget
 * per call. Initialize creates the one shared instance that every static entry point reaches
 * through GetCurrent. Wrapped callbacks and AddCallback only enqueue into the locked callback
 * queue, and SetTimeout inserts into a deadline-sorted list under its own lock. Process drains the
 * execute queue, then swaps in the next batch, or runs due timeouts and swaps in the callback
 * queue.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace LiveSupport
{
    /// <summary>
    /// This helper class manages timed routines which return with callback.
    /// </summary>
    public class AsyncManager
    {
        /// <summary>
        /// The batch that RunInternal is running; it is read and replaced only on the Process
        /// thread, without a lock.
        /// </summary>
        private Queue<Callback> executequeue = new Queue<Callback>();
        private Queue<Callback> preparequeue = new Queue<Callback>();

        /// <summary>
        /// Any thread fills this under lockcallbackqueue, and RunInternal swaps it out, so new work
        /// never touches the batch being run.
        /// </summary>
        private Queue<Callback> callbackqueue = new Queue<Callback>();
        private object lockcallbackqueue = new object();

        private object locktimeoutqueue = new object();
        
        protected AsyncManager()
        {
        }
        /// <summary>
        /// One entry of a singly linked list kept in ascending Ticks order; Ticks is an absolute
        /// DateTime.Now deadline, not a duration.
        /// </summary>
        private class TimeoutNode
        {
            public long Ticks;
            public Callback Handler;
            public TimeoutNode Next;
        }

     
        /// <summary>
        /// Both ends are null together when the list is empty.
        /// </summary>
        private TimeoutNode firstTimeout;
        private TimeoutNode lastTimeout;

        static AsyncManager _current;


        /// <summary>
        /// Any static call made before Initialize throws here.
        /// </summary>
        private static AsyncManager GetCurrent()
        {
            var instance = _current;
            if (instance == null)
            {
                throw new Exception("Async Manager not initialized");
            }
            return instance;
        }
        /// <summary>
        /// A second call throws, so only one instance is created.
        /// </summary>
        public static void Initialize()
        {
            if (_current != null)
            {
                throw new Exception("Async Manager already initialized");
            }
            _current = new AsyncManager();
            
        }
        public static void Uninitialize()
        {
        }


        /// <summary>
        /// The delay becomes a deadline at call time, and the callback runs during a later Process
        /// call, so it can fire late but not early.
        /// </summary>
        public static void SetTimeout(TimeSpan timeout,Callback callback)
        {
            GetCurrent().SetTimeoutInternal(callback, timeout);
        }
        public static void AddCallback(Callback callback)
        {
            GetCurrent().AddCallbackInternal(callback);
        }

        public static AsyncCallback Wrap(AsyncCallback callback)
        {
            return GetCurrent().WrapInternal(callback);
        }
        public static AsyncCallback Wrap(AsyncCallback callback, Action<Exception> errhandler)
        {
            return GetCurrent().WrapInternal(callback, errhandler);
        }
        public static AsyncCallback Wrap(AsyncCallback callback, Action<Callback> callbackhandler)
        {
            return GetCurrent().WrapInternal(callback, callbackhandler);
        }
        public static AsyncCallback Wrap(AsyncCallback callback, ICallbackHandler callbackhandler)
        {
            return GetCurrent().WrapInternal(callback, callbackhandler);
        }
       
      

        /// <summary>
        /// The budget is checked only after each callback finishes, so one long callback is never
        /// cut short. With 50 ms and 20 ms callbacks, the check after the third sees 60 ms and
        /// returns, and the rest stay queued.
        /// </summary>
        public static void Process(bool processNewQueue, TimeSpan timeout)
        {
            GetCurrent().RunInternal(processNewQueue, timeout);
        }
        private void RunInternal(bool processNewQueue, TimeSpan timeout)
        {
            var start =  DateTime.Now;
        
            while (true)
            {
                // Work left here when the budget runs out is run first on the next call.
                while (executequeue.Count > 0)
                {
                 
                    var callback = executequeue.Dequeue();
                    callback.Invoke();
                    var delta = DateTime.Now - start;
                    if (delta > timeout)
                    {
                        return;
                    }
                }
                // The execute queue is empty here, so it is reused as the fresh queue handed back
                // by either swap.
                var temp = executequeue;
                if (preparequeue.Count > 0)
                {
                    executequeue = preparequeue;
                    preparequeue = temp;
                }
                else
                {
                    // Timeouts run only when the prepare queue is empty. The list is sorted by
                    // ascending Ticks, so the loop stops at the first entry still in the future.
                    // The entry is taken under the lock that SetTimeoutInternal uses, since
                    // SetTimeout may be called from a background thread.
                    while (firstTimeout != null && firstTimeout.Ticks < DateTime.Now.Ticks)
                    {
                        TimeoutNode callback;
                        lock (locktimeoutqueue)
                        {
                            callback = firstTimeout;
                            firstTimeout = firstTimeout.Next;
                            if (firstTimeout == null)
                                lastTimeout = null;
                        }
                        callback.Handler.Invoke();
                        var delta = DateTime.Now - start;
                        if (delta > timeout)
                        {
                            return;
                        }
                    }
                    // Swapping under the lock takes the whole pending batch at once, and callbacks
                    // queued while it runs wait for the next round. With nothing pending, the call
                    // returns even if budget remains.
                    lock (lockcallbackqueue)
                    {
                        if (callbackqueue.Count > 0)
                        {
                            executequeue = callbackqueue;
                            callbackqueue = temp;
                            
                        }
                        else
                            return;
                    }
                    var elapsed = DateTime.Now - start;
                    if (elapsed > timeout )
                    {
                        return;
                    }
                }
                // With false, the batch just swapped in is left unrun for the next Process call.
                if (!processNewQueue)
                {
                    return;
                }
            }
        }
        private void InternalAddExecute(Callback callback)
        {
            executequeue.Enqueue(callback);
        }
        private void AddCallbackInternal(Callback callback)
        {
            QueueCallbackInternal(callback);
        }
        
        /// <summary>
        /// Sorting by deadline means RunInternal only has to check the head. Equal deadlines go
        /// after existing ones, so they run in the order they were set.
        /// </summary>
        private  void SetTimeoutInternal(Callback callback, TimeSpan timeout)
        {
            var ticks = (DateTime.Now + timeout).Ticks;
            var timenode = new TimeoutNode();
            timenode.Handler = callback;
            timenode.Ticks = ticks;
            lock (locktimeoutqueue)
            {
                if (firstTimeout == null)
                {
                    lastTimeout = firstTimeout = timenode;
                    return;
                }
                if (ticks < firstTimeout.Ticks)
                {
                    timenode.Next = firstTimeout;
                    firstTimeout = timenode;

                    return;
                }
                if (ticks >= lastTimeout.Ticks)
                {
                    lastTimeout.Next = timenode;
                    lastTimeout = timenode;
                    return;
                }
                // This is reached only when first.Ticks <= ticks < last.Ticks, so some node's
                // successor is later and node.Next is not null here. With 10, 20, 30 and a new 20,
                // the walk passes 10 (20 < 20 is false) and inserts after the existing 20.
                for (var node = firstTimeout; node != null; node = node.Next)
                {
                    if (ticks < node.Next.Ticks)
                    {
                        timenode.Next = node.Next;
                        node.Next = timenode;
                        return;
                    }
                }
                throw new Exception("NO POSSIBLE CONDITION");
            }
        }
        private AsyncCallback WrapInternal(AsyncCallback callback)
        {
            return WrapInternal(callback, (ICallbackHandler)null);
         

        }
        private AsyncCallback WrapInternal(AsyncCallback callback, Action<Exception> errhandler)
        {
            if (errhandler == null)
                return WrapInternal(callback, (ICallbackHandler)null);
            var hc = new ErrHandler();
            hc.errhandler = errhandler;
            return WrapInternal(callback, hc);
        }
        /// <summary>
        /// Passes any exception from the callback to the handler instead of letting it unwind the
        /// Process loop.
        /// </summary>
        private class ErrHandler : ICallbackHandler
        {
            public Action<Exception> errhandler;
            public void Execute(Callback  callback)
            {
                try
                {
                    callback.Invoke();
                }
                catch (Exception err)
                {
                    errhandler.Invoke(err);
                }
            }
        }
        private AsyncCallback  WrapInternal(AsyncCallback callback, Action<Callback > callbackhandler)
        {
            if (callbackhandler == null)
                return WrapInternal(callback, (ICallbackHandler)null);

            var hc = new CbHandler();
            hc.cbhandler = callbackhandler;
            return WrapInternal(callback, hc);
        }
        /// <summary>
        /// Hands the whole callback to the caller's action, which decides whether and how to invoke
        /// it.
        /// </summary>
        private class CbHandler : ICallbackHandler
        {
            public Action<Callback> cbhandler;
            public void Execute(Callback callback)
            {
                cbhandler.Invoke(callback);
            }
        }
        /// <summary>
        /// The completing thread only enqueues a closure over result and handler, and the real
        /// callback runs later on the Process thread.
        /// </summary>
        private AsyncCallback WrapInternal(AsyncCallback callback, ICallbackHandler handler)
        {
            return new AsyncCallback(result => {
                QueueCallbackInternal(delegate()
                {
                    // Without a handler, an exception from the callback propagates out of Process.
                    if (handler == null)
                    {
                       
                        callback(result);
                        return;
                    }
                    handler.Execute(delegate()
                    {
                        callback(result);
                    });
                });
            });

        }
        /// <summary>
        /// AddCallback and every wrapped callback end up here, and the lock lets any thread enqueue
        /// while RunInternal swaps queues.
        /// </summary>
        private void QueueCallbackInternal(Callback callback)
        {
            lock (lockcallbackqueue)
            {
                callbackqueue.Enqueue(callback);
            }
            
        }

    }
}

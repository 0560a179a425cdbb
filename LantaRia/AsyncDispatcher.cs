using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Security.Permissions;

using log4net;

/* The AsyncDispatcher is used to create a managed work thread inside the dynamic link library.
 * Since the control can be used from one or multiple "client" threads at the same time, and
 * since most parts of the control is handling the same COM interfaces, the control as a whole
 * is not thread safe.
 * 
 * All work is performed by placing work items using the AsyncDispatcher instance. The dispatcher
 * thread is created when the dispatcher is constructed and all work items are executed on this
 * working thread.
 */
namespace LantaRia
{
    // Represents a work item queued up in the AsyncDispatcher
    internal class WorkItem : IAsyncResult, IDisposable
    {
        bool isCompleted;
        // Normal AsyncResult stuff
        public AsyncCallback callback;
        public Object userState;
        public ManualResetEvent waitHandle;
        public bool completedSynchronously;
        public Object syncRoot;

        public Delegate workDelegate;
        public Object[] workDelegateParameters;

        public Object result;
        public Exception error;
        public SynchronizationContext callingContext;

        public WorkItem()
        {
            syncRoot = new Object();
        }

        void CleanupWaitHandle()
        {
            if (waitHandle != null)
            {
                waitHandle.Close();
            }
        }

        #region "IAsyncResult"

        public virtual Object AsyncState
        {
            get
            {
                return userState;
            }
        }

        public virtual WaitHandle AsyncWaitHandle
        {
            get
            {
                lock (syncRoot)
                {
                    // May be we are asked to create a wait handle on a completed IAsyncResult
                    if (waitHandle == null)
                        waitHandle = new ManualResetEvent(isCompleted);
                }
                return waitHandle;
            }
        }

        public virtual Boolean CompletedSynchronously
        {
            get
            {
                return completedSynchronously;
            }
        }

        public virtual Boolean IsCompleted
        {
            get
            {
                return isCompleted;
            }

        }

        #endregion

        /// <summary>
        /// Sets the flag and any existing handle under the same lock that AsyncWaitHandle uses, so
        /// no handle is missed by the set.
        /// </summary>
        public void SetCompletedEvent()
        {
            lock (syncRoot)
            {
                isCompleted = true;
                if (waitHandle != null)
                    waitHandle.Set();
            }
        }

        #region "IDisposable"

        protected virtual void Dispose(Boolean disposing)
        {
            if (disposing)
                CleanupWaitHandle();
        }

        public void Dispose()
        {
            Dispose(true);

            GC.SuppressFinalize(this);
        }
        #endregion
    }

    // Dispatcher class
    internal class AsyncDispatcher
    {
        static readonly ILog log = LogManager.GetLogger("LantaRia.AsyncDispatcher");

        const uint WAIT_TIMEOUT = 258;

        LinkedList<WorkItem> workItems;
        AutoResetEvent workItemEvent;

        unsafe DShowConnector* connector;
        bool shouldQuit;
        object syncRoot;

        ThreadStart positionUpdater;

        // Main dispatcher thread
        unsafe void DispatchWorker()
        {
            while (!shouldQuit)
            {
                // Wait for a work item to arrive or until timeout so that periodic tasks may be performed.
                // Read once, so a SetDShowConnector(null) from another thread cannot null the
                // pointer between the check and the call.
                DShowConnector* current = connector;
                if (current != null)
                {
                    // Blocks in native code until the queue event fires or the wait times out;
                    // every timeout refreshes the cached playback position, so the position keeps
                    // moving while no work is queued.
                    while (current->WaitForEvent(workItemEvent.Handle.ToInt32()) == WAIT_TIMEOUT)
                    {
                        // The wait timed out - update the playback position
                        positionUpdater();
                    }
                    // The work queue event was triggered, run all message through queue since we are using auto-reset event for queue
                    current->ProcessMessages();
                }
                else
                {
                    // With no connector there is no native wait, so a one second timeout keeps the
                    // loop checking shouldQuit.
                    workItemEvent.WaitOne(1000, true);
                }
                // Check if there is any work item in the list
                lock (syncRoot)
                {
                    // The event auto-resets and one signal may stand for several queued items, so
                    // the whole list is drained per wake-up.
                    while (workItems.Count > 0)
                    {
                        // Dequeue the work item
                        WorkItem item = workItems.First.Value;
                        workItems.RemoveFirst();

                        // The lock is released while the item runs so callers can keep queueing;
                        // without this, a work item that itself calls BeginWorkItem would block
                        // adding its entry until the whole queue is drained.
                        Monitor.Exit(syncRoot);

                        // Update playback position if neccesary
                        current = connector;
                        if (current != null)
                        {
                            current->ProcessMessages();
                            // Refreshes the position before each item so a queued read or seek
                            // sees a current value.
                            positionUpdater();
                        }

                        // Execute item
                        try
                        {
                            // DynamicInvoke wraps exceptions thrown by the delegate in a
                            // TargetInvocationException, which EndWorkItem unwraps through
                            // InnerException.
                            item.result = item.workDelegate.DynamicInvoke(item.workDelegateParameters);
                        }
                        catch (Exception ex)
                        {
                            log.DebugFormat("Work item exception {0}", ex);
                            item.error = ex;
                        }

                        // Signal that we are done with the workitem (all callbacks calls waits on eventhandles first to/before end is called)
                        item.SetCompletedEvent();

                        // If the caller provided a cemletion delegate then call this delegate
                        if (item.callback != null)
                        {
                            // Bind the callback to be called in the callers context
                            item.callingContext.Post(this.PostItemCallback, item);
                        }

                        // Wait to lock again at the end of the loop to check for manual changes to the worklist from within the critical section.
                        Monitor.Enter(syncRoot);
                    }
                }
            }
            // Items queued after the shutdown item are never run; this count reports how many were
            // left.
            if (log.IsInfoEnabled)
                log.Info("Worker Thread Completed, items remaining " + workItems.Count.ToString() + ".");
        }

        private void PostItemCallback(Object state)
        {
            WorkItem item = (WorkItem)state;

            // Execute item
            try
            {
                // Exceptions from the callback are only logged so that they do not escape into the
                // caller's context.
                item.callback(item);
            }
            catch (Exception ex)
            {
                if (log.IsErrorEnabled)
                    log.ErrorFormat("Work item callback throwed an exception, {0}", ex);
            }
        }

        private void ShutdownImpl()
        {
            // Set shutdown flag to stop main thread
            shouldQuit = true;
        }

        public AsyncDispatcher(ThreadStart positionUpdater)
        {
            this.positionUpdater = positionUpdater;
            // Init
            this.syncRoot = new Object();
            this.workItemEvent = new AutoResetEvent(false);
            this.workItems = new LinkedList<WorkItem>();
            shouldQuit = false;
            // Create a working thread, set it to apartment state STA to allow access to windows and COM APIs
            Thread workerThread = new Thread(DispatchWorker);
            // STA apartment so the COM and window APIs used by the connector run on one fixed
            // thread.
            workerThread.SetApartmentState(ApartmentState.STA);
            // A background thread, so a dispatcher that was never shut down does not keep the
            // process alive.
            workerThread.IsBackground = true;
            workerThread.Name = "AsyncDispatcher";
            workerThread.Start();
        }


        // Provide pretty Begin/End semantics with a caller specified completion delegate
        public IAsyncResult BeginWorkItem(Delegate work, AsyncCallback callback, Object userState, params Object[] parameters)
        {
            WorkItem item = new WorkItem();
            item.workDelegate = work;
            item.workDelegateParameters = parameters;
            item.callback = callback;
            item.userState = userState;

            // Captured on the calling thread so the completion callback can be posted back to it;
            // a thread without a context gets the default one, which runs it on the thread pool.
            item.callingContext = SynchronizationContext.Current ?? new SynchronizationContext();


            // Add work item to queue
            lock (syncRoot)
            {
                workItems.AddLast(item);
            }

            // Trigger working thread event
            workItemEvent.Set();

            // Return the work item as IAsyncResult
            return item;
        }

        // All workitems should have an EndWorkItem method. Use DoWorkItem for simpler blocking call semantics
        public Object EndWorkItem(IAsyncResult ar)
        {
            WorkItem item = (WorkItem)ar;

            // Does not wait; only valid after completion, as DoWorkItem ensures and as the
            // completion callback guarantees.
            if (item.error != null)
            {
                if (item.error.InnerException != null)
                    throw item.error.InnerException;
                else
                    throw item.error;
            }
            else
            {
                return item.result;
            }
        }

        // Mimick regular method calling semantics, simply wait until completion... Blocks the calling thread.
        public Object DoWorkItem(Delegate work, params Object[] parameters)
        {
            IAsyncResult ar = BeginWorkItem(work, null, null, parameters);
            using ((WorkItem)ar)
            {
                // Waits with no timeout; calling this from the dispatcher thread itself would
                // deadlock.
                ar.AsyncWaitHandle.WaitOne(Timeout.Infinite, true);
                return EndWorkItem(ar);
            }
        }
        //  Assign current DShowConnector to work on in the dispatcher thread
        unsafe public void SetDShowConnector(DShowConnector* connector)
        {
            // Pass null before releasing the connector so the worker loop stops calling into it.
            this.connector = connector;
        }

        // Shutdown the dispatcher
        public void Shutdown()
        {
            // Returns at once; the worker stops only after items queued earlier have run.
            BeginWorkItem(new ThreadStart(ShutdownImpl), null, null);
        }
    };
}

/*
 * Runs queued operations one at a time, in the order they were added, on a background MTA thread
 * that the Enabled property starts and stops. AddOperation appends to a shared list and signals a
 * manual-reset event. The worker waits on that event, takes the head of the list under the
 * instance lock, and runs it outside that lock, so callers can keep adding or cancelling while an
 * operation executes. The event stays signaled while the list holds items and is reset once the
 * last one is removed or the queue is flushed. The two delegate-based operation classes forward
 * Execute and Cancel to handlers that receive the operation itself as sender.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace System.Threading
{
    // Clase de operaciones encoladas (asíncronas)
    internal class cOperationsThread : IDisposable
    {
        /// <summary>
        /// Base class for queued work. The queue calls only Queued, Execute and Cancel. Those wrap
        /// the overridable hooks and track the cancelled flag and the owning queue.
        /// </summary>
        public abstract class cOperation
        {
            /// <summary>
            /// Set by Cancel and never cleared. Once it is set, Execute skips Execute_Internal,
            /// even if the operation is queued again.
            /// </summary>
            private bool m_bCancelled;
            /// <summary>
            /// Set by Queued and cleared after Execute or Cancel. OperationsThread is therefore
            /// null before queuing and after the operation has run or been cancelled.
            /// </summary>
            private cOperationsThread m_oThread;

            public cOperation() 
            {           
            }

            protected virtual void Cancel_Internal() 
            { 
            }

            public bool Cancelled { get { return m_bCancelled; } }

            /// <summary>
            /// The flag is set before Cancel_Internal runs, so a cancel handler that reads
            /// Cancelled already sees true. CancelOperation and FlushOperations call this while
            /// holding the queue's lock.
            /// </summary>
            internal void Cancel()
            {
                m_bCancelled = true;

                Cancel_Internal();

                m_oThread = null;
            }

            protected virtual void Execute_Internal() 
            { 
            }

            /// <summary>
            /// Called by the worker. It runs the hook only if the operation has not been cancelled,
            /// and it clears the owner reference in both cases.
            /// </summary>
            internal void Execute()
            {
                if (!m_bCancelled)
                {
                    Execute_Internal();
                }

                m_oThread = null;
            }

            /// <summary>
            /// Called by AddOperation while it holds the queue lock.
            /// </summary>
            internal void Queued(cOperationsThread oThread)
            {
                m_oThread = oThread;
            }

            public cOperationsThread OperationsThread { get { return m_oThread; } }
        }

        internal delegate void VoidEventHandler(object sender);

        /// <summary>
        /// Carries its work as delegates. Both handlers get this operation as sender, so they can
        /// read Tag.
        /// </summary>
        public class cDelegateOperation : cOperation
        {
            /// <summary>
            /// Stays null when a null execute delegate is passed, and Execute_Internal then does
            /// nothing.
            /// </summary>
            private VoidEventHandler m_oOnExecute;
            private VoidEventHandler m_oOnCancel;
            private object m_oTag;

            public event VoidEventHandler OnExecute
            {
                add
                {
                    m_oOnExecute += value;
                }

                remove
                {
                    m_oOnExecute -= value;
                }
            }

            public event VoidEventHandler OnCancel
            {
                add
                {
                    m_oOnCancel += value;
                }

                remove
                {
                    m_oOnCancel -= value;
                }
            }

            public cDelegateOperation(VoidEventHandler oExecuteDelegate)
                : this(oExecuteDelegate, null)
            {
            }

            public cDelegateOperation(VoidEventHandler oExecuteDelegate, object oTag)
                : this(oExecuteDelegate, null, oTag)
            {
            }

            /// <summary>
            /// A caller that writes a literal null as the second argument also reaches this
            /// overload, because VoidEventHandler is more specific than object. A null tag must be
            /// cast to object to reach the tag overload.
            /// </summary>
            public cDelegateOperation(VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate)
                : this(oExecuteDelegate, oCancelDelegate, null)
            { 
            }

            /// <summary>
            /// A null oCancelDelegate is skipped, which leaves OnCancel without handlers.
            /// </summary>
            public cDelegateOperation(VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate, object oTag)
            {
                m_oOnExecute += oExecuteDelegate;

                if (oCancelDelegate != null)
                {
                    m_oOnCancel += oCancelDelegate;
                }

                m_oTag = oTag;
            }

            public object Tag
            {
                get { return m_oTag; }
                set { m_oTag = value; }
            }

            /// <summary>
            /// Handlers added through OnExecute run after the constructor's delegate, in
            /// subscription order, on the worker thread.
            /// </summary>
            protected override void Execute_Internal()
            {
                if (m_oOnExecute != null)
                {
                    m_oOnExecute(this);
                }
            }

            /// <summary>
            /// Runs on the thread that called CancelOperation, FlushOperations or the Enabled
            /// setter, while that thread holds the queue lock.
            /// </summary>
            protected override void Cancel_Internal()
            {
                if (m_oOnCancel != null)
                {
                    m_oOnCancel(this);
                }
            }
        }

        // Tipos genéricos
        public class cTypedDelegateOperation<T> : cOperation
        {
            /// <summary>
            /// Handles execute and cancel the same way as cDelegateOperation. It also keeps a T
            /// value in OpType, which the queue never reads.
            /// </summary>
            private VoidEventHandler m_oOnExecute;
            private VoidEventHandler m_oOnCancel;
            private object m_oTag;

            public event VoidEventHandler OnExecute
            {
                add
                {
                    m_oOnExecute += value;
                }

                remove
                {
                    m_oOnExecute -= value;
                }
            }

            public event VoidEventHandler OnCancel
            {
                add
                {
                    m_oOnCancel += value;
                }

                remove
                {
                    m_oOnCancel -= value;
                }
            }

            public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate) 
                : this(oType, oExecuteDelegate, null)
            {
            }

            public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate, object oTag)
                : this(oType, oExecuteDelegate, null, oTag)
            {
            }

            public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate)
                : this(oType, oExecuteDelegate, oCancelDelegate, null)
            {
            }
            /// <summary>
            /// Overwritten in every case, because all constructor overloads chain to the
            /// four-argument one.
            /// </summary>
            T m_oType = default(T);
            public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate, object oTag)
            {
                m_oOnExecute += oExecuteDelegate;
                
                if (oCancelDelegate != null)
                {
                    m_oOnCancel += oCancelDelegate;
                }

                m_oTag = oTag;
                m_oType = oType;
            }

            public object Tag
            {
                get { return m_oTag; }
                set { m_oTag = value; }
            }

            public T OpType
            {
                get { return m_oType; }
                set { m_oType = value; }
            }


            protected override void Execute_Internal()
            {
                if (m_oOnExecute != null)
                {
                    m_oOnExecute(this);
                }
            }

            protected override void Cancel_Internal()
            {
                if (m_oOnCancel != null)
                {
                    m_oOnCancel(this);
                }
            }
        }

        /// <summary>
        /// Wraps one operation so that its Match can be handed out as a Predicate. Matching uses
        /// Equals, which none of these classes overrides, so a match means the same instance. A
        /// null oMatch makes Match throw NullReferenceException.
        /// </summary>
        private class cIdentityPredicate
        { 
            private cOperation m_oMatch;

            public cIdentityPredicate(cOperation oMatch)
            {
                m_oMatch = oMatch;
            }

            public bool Match(cOperation oOperand)
            {
                return m_oMatch.Equals(oOperand);
            }
        }

        internal delegate void BoolEventHandler(object sender, bool bStatus);

        /// <summary>
        /// Replaced on each enable and set to null on disable. Each worker compares it with itself
        /// to decide whether to leave.
        /// </summary>
        private Thread m_hThread;
        private bool m_bStarted = false;
        /// <summary>
        /// FIFO queue: AddOperation appends and the worker always takes index 0. It is guarded by
        /// lock(this); GetOperationIndex relies on its caller holding that lock.
        /// </summary>
        private List<cOperation> m_lOperations = new List<cOperation>();
        /// <summary>
        /// Signaled while the list has items, and also by the disable path so a waiting worker
        /// wakes and exits. It is reset when the list empties.
        /// </summary>
        private ManualResetEvent m_hQueueNotEmpty = new ManualResetEvent(false);
        private readonly object m_oExecuteLock = new object();

        public cOperationsThread() 
        {           
        }

        public void Dispose()
        {
            Enabled = false;
        }

        /// <summary>
        /// Set runs on every add, and repeated Sets on a manual-reset event are harmless. Example:
        /// adding A to an empty queue sets the event and wakes the worker.
        /// </summary>
        public void AddOperation(cOperationsThread.cOperation oOperation)
        {
            lock (this)
            {
                m_lOperations.Add(oOperation);

                oOperation.Queued(this);

                m_hQueueNotEmpty.Set();
            }
        }

        /// <summary>
        /// If the operation is not queued, GetOperationIndex returns -1 and RemoveOperation removes
        /// nothing. Cancel still runs, so an operation the worker has already taken is still
        /// flagged and gets its cancel handler.
        /// </summary>
        public void CancelOperation(cOperation oOperation)
        {
            lock (this)
            {
                int index = GetOperationIndex(oOperation);

                RemoveOperation(index);

                oOperation.Cancel();
            }
        }

        /// <summary>
        /// Returns null for any out-of-range index, such as -1 from a failed lookup or 0 on an
        /// empty list. Example: with [A,B], removing A leaves count 1 and the event set; removing B
        /// leaves 0 and resets the event, so the worker blocks again. Monitor locks are reentrant,
        /// so callers that already hold lock(this) can call this.
        /// </summary>
        private cOperation RemoveOperation(int index)
        {
            cOperation oResult = null;

            lock (this)
            {
                if (index >= 0 && index < m_lOperations.Count)
                {
                    oResult = m_lOperations[index];
                    m_lOperations.RemoveAt(index);

                    if (m_lOperations.Count == 0)
                    {
                        m_hQueueNotEmpty.Reset();
                    }
                }
            }

            return oResult;
        }

        /// <summary>
        /// Cancels each queued operation in queue order while holding the lock. It then empties the
        /// list and resets the event so the worker waits.
        /// </summary>
        public void FlushOperations()
        {
            lock (this)
            {
                foreach (cOperation oOperation in m_lOperations)
                {
                    oOperation.Cancel();
                }

                m_lOperations.Clear();

                m_hQueueNotEmpty.Reset();
            }
        }

        /// <summary>
        /// Returns the first match in queue order, or null. Operations the worker has already taken
        /// are no longer in the list.
        /// </summary>
        public cOperation FindOperation(Predicate<cOperation> oPredicate)
        {
            cOperation oResult = null;

            lock (this)
            {
                oResult = m_lOperations.Find(oPredicate);
            }

            return oResult;
        }

        public Predicate<cOperation> IdentityPredicate(cOperation oMatch)
        {
            return new Predicate<cOperation>(new cIdentityPredicate(oMatch).Match);
        }

        public cOperation FindOperation(cOperation oOperation)
        {
            return FindOperation(IdentityPredicate(oOperation));
        }

        /// <summary>
        /// The caller must hold lock(this). Returns -1 when the operation is absent.
        /// </summary>
        private int GetOperationIndex(cOperation oOperation)
        {
            return m_lOperations.FindIndex(IdentityPredicate(oOperation));
        }

        public bool Enabled
        {
            get { return m_bStarted; }
            set
            {
                lock (this)
                {
                    // Setting the current value does nothing, so a second enable never starts a
                    // second worker.
                    if (value == m_bStarted)
                    {
                        return;
                    }

                    m_bStarted = value;

                    if (m_bStarted)
                    {
                        // Clears any signal left by a previous disable, so the new worker waits
                        // for the next add.
                        m_hQueueNotEmpty.Reset();

                        m_hThread = new Thread(WorkingThread);
                        // Marked as background so it does not keep the process alive.
                        m_hThread.IsBackground = true;
                        m_hThread.SetApartmentState(ApartmentState.MTA);
                        m_hThread.Start();
                    }
                    else
                    {
                        // Flushing cancels everything queued, and Set wakes a blocked worker so it
                        // sees m_bStarted false and returns. Setting m_hThread to null also makes
                        // an older worker exit after a later re-enable, because it is no longer
                        // current.
                        FlushOperations();
                        m_hQueueNotEmpty.Set();
                        m_hThread = null;
                    }
                }
            }
        }

        private void WorkingThread()
        {
            // The flag and the current worker are checked under the lock once WaitOne returns, so
            // after Enabled is set false the worker leaves only once WaitOne returns; the Set in the
            // Enabled setter is what releases it. A worker replaced by a newer one also leaves.
            Thread hSelf = Thread.CurrentThread;

            while (true)
            {
                m_hQueueNotEmpty.WaitOne();

                // Only one worker dequeues and executes at a time.
                lock (m_oExecuteLock)
                {
                    cOperation oOperation;

                    lock (this)
                    {
                        if (!m_bStarted || m_hThread != hSelf)
                        {
                            return;
                        }

                        // The instance lock is released before execution, so adds, cancels and
                        // lookups are not blocked by a long-running operation.
                        oOperation = RemoveOperation(0);
                    }

                    // Null when the worker wakes to an empty list; the loop then waits again.
                    if (oOperation == null)
                    {
                        continue;
                    }

                    // A CancelOperation that lands between the dequeue and this check flags the
                    // operation, and the worker then skips it.
                    lock (oOperation)
                    {
                        if (!oOperation.Cancelled)
                        {
                            oOperation.Execute();
                        }
                    }
                }
            }
        }
    }
}

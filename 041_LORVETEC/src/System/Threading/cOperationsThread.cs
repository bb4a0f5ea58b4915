// cOperationsThread.cs

using System;
using System.Collections.Generic;
using System.Threading;

namespace System.Threading
{
  /// <summary>
  /// Operations scheduler on a separate thread
  /// </summary>
  internal class cOperationsThread : IDisposable
  {
    /// <summary>
    /// This is replaced on every start. A worker leaves its loop once this field no longer refers to its own thread.
    /// </summary>
    private Thread m_hThread = null;

    private List<cOperationsThread.cOperation> m_lOperations = new List<cOperationsThread.cOperation>();
    /// <summary>
    /// This is set while operations wait and when stopping, and reset when the queue empties. The
    /// worker blocks on it between operations.
    /// </summary>
    private ManualResetEvent m_hQueueNotEmpty = new ManualResetEvent(false);
    private bool m_bStarted = false;
    /// <summary>
    /// Held while an operation is taken and run, so a worker replaced by a restart finishes its
    /// operation before the new one runs any.
    /// </summary>
    private readonly object m_oExecuteLock = new object();

    #region Construction/Destruction

    public cOperationsThread()
    {
    }

    public void Dispose()
    {
      // Disposing stops the worker and cancels everything still queued.
      this.Enabled = false;
    }

    #endregion

    #region AddOperation / CancelOperation

    /// <summary>
    /// Adds the operation.
    /// </summary>
    /// <param name="oOperation">The o operation.</param>
    public void AddOperation(cOperationsThread.cOperation oOperation)
    {
      // All queue state is guarded by locking this instance, so outside code that locks the same
      // object contends with the queue.
      lock (this)
      {
        m_lOperations.Add(oOperation);
        // This records the owner, so OperationsThread is non-null while the operation waits or
        // runs.
        oOperation.Queued(this);
        m_hQueueNotEmpty.Set();
      }
    }

    /// <summary>
    /// Cancels the operation.
    /// </summary>
    /// <param name="oOperation">The o operation.</param>
    public void CancelOperation(cOperationsThread.cOperation oOperation)
    {
      lock (this)
      {
        // The index is -1 when the operation is not queued, for example when the worker has
        // already taken it. RemoveOperation ignores out-of-range indexes.
        int nInd = GetOperationIndex(oOperation);
        RemoveOperation(nInd);

        // Cancel runs even when nothing was removed, so the cancel handler fires for an operation
        // that already ran or was never queued. If the worker has dequeued it but not yet executed
        // it, the flag makes it skip.
        oOperation.Cancel();
      }
    }

    private cOperationsThread.cOperation RemoveOperation(int index)
    {
      cOperationsThread.cOperation oOperation = null;

      // Monitor locks are re-entrant, so callers already holding this lock can call this.
      lock (this)
      {
        if ((index >= 0) && (index < m_lOperations.Count))
        {
          oOperation = m_lOperations[index];

          m_lOperations.RemoveAt(index);

          // Resetting on empty makes the worker block instead of looping.
          if (m_lOperations.Count == 0)
            m_hQueueNotEmpty.Reset();
        }
      }

      return oOperation;
    }

    public void FlushOperations()
    {
      lock (this)
      {
        // Cancel handlers run while the queue lock is held and before the list is cleared.
        foreach (cOperationsThread.cOperation oOperation in m_lOperations)
          oOperation.Cancel();

        m_lOperations.Clear();

        m_hQueueNotEmpty.Reset();
      }
    }

    #endregion

    #region Find Operation

    /// <summary>
    /// Finds the operation.
    /// </summary>
    /// <param name="oPredicate">The o predicate.</param>
    public cOperationsThread.cOperation FindOperation(Predicate<cOperationsThread.cOperation> oPredicate)
    {
      cOperationsThread.cOperation oRes = null;

      lock (this)
      {
        oRes = m_lOperations.Find(oPredicate);
      }

      return oRes;
    }

    private class cIdentityPredicate
    {
      private cOperationsThread.cOperation m_oMatch;

      public cIdentityPredicate(cOperationsThread.cOperation oMatch)
      {
        m_oMatch = oMatch;
      }

      public bool Match(cOperationsThread.cOperation oOperand)
      {
        // This uses Equals, so an operation type that overrides Equals matches equal operations,
        // not only the same instance.
        return m_oMatch.Equals(oOperand);
      }
    }

    public Predicate<cOperationsThread.cOperation> IdentityPredicate(cOperationsThread.cOperation oMatch)
    {
      return new Predicate<cOperationsThread.cOperation>(new cIdentityPredicate(oMatch).Match);
    }

    /// <summary>
    /// Returns the queued operation equal to oOperation, or null once it has been taken, cancelled
    /// or flushed.
    /// </summary>
    public cOperationsThread.cOperation FindOperation(cOperationsThread.cOperation oOperation)
    {
      return FindOperation(IdentityPredicate(oOperation));
    }

    private int GetOperationIndex(cOperationsThread.cOperation oOperation)
    {
      return m_lOperations.FindIndex(IdentityPredicate(oOperation));
    }

    #endregion

    #region Enabled

    /// <summary>
    /// Gets or sets a value indicating whether [started].
    /// </summary>
    /// <value><c>true</c> if [started]; otherwise, <c>false</c>.</value>
    public bool Enabled
    {
      get
      {
        return m_bStarted;
      }
      set
      {
        lock (this)
        {
          if (value != m_bStarted)
          {
            m_bStarted = value;

            if (m_bStarted)
            {
              // for restart: make sure event is reset
              m_hQueueNotEmpty.Reset();

              m_hThread = new Thread(this.WorkingThread);

              // A background thread does not keep the process alive at exit.
              m_hThread.IsBackground = true;
              m_hThread.SetApartmentState(ApartmentState.MTA);

              m_hThread.Start();
            }
            else
            {
              // The queue is flushed first, then the event is set so a worker blocked in WaitOne
              // wakes, sees m_bStarted false and leaves the loop. The thread is not joined.
              this.FlushOperations();

              m_hQueueNotEmpty.Set();

              m_hThread = null;
            }
          }
        }
      }
    }

    #endregion

    #region WorkingThread

    /// <summary>
    /// Works the thread.
    /// </summary>
    private void WorkingThread()
    {
      // This is checked once per pass, so an operation already dequeued still runs after Enabled
      // is set false.
      while (m_bStarted)
      {
        m_hQueueNotEmpty.WaitOne();

        lock (m_oExecuteLock)
        {
          cOperationsThread.cOperation oOperation;
          lock (this)
          {
            if (m_hThread != Thread.CurrentThread)
              break;

            // Index 0 is always the oldest entry, so operations run in the order they were added.
            oOperation = this.RemoveOperation(0);
          }

          // The result is null when the queue was emptied between the wake-up and the removal, for
          // example by a flush or a cancel.
          if (oOperation == null)
            continue;

          // Locking the operation serializes Execute with the Synchronized event accessors of the
          // delegate operations.
          lock (oOperation)
          {
            if (!oOperation.Cancelled)
              oOperation.Execute();
          }
        }
      }
    }

    #endregion

    #region operation classes

    internal delegate void BoolEventHandler(object sender, bool bStatus);
    internal delegate void VoidEventHandler(object sender);

    /// <summary>
    /// Base class for Thread operations
    /// </summary>
    public abstract class cOperation
    {
      private bool m_bCancelled = false;
      private cOperationsThread m_oThread = null;

      public cOperation()
      {
      }

      /// <summary>
      /// Performs the Operation
      /// </summary>
      protected virtual void Cancel_Internal()
      {
      }

      /// <summary>
      /// Gets the cancelled.
      /// </summary>
      /// <value>The cancelled.</value>
      public bool Cancelled
      {
        get
        {
          return m_bCancelled;
        }
      }

      internal void Cancel()
      {
        // The flag is set before the handler runs, so Cancelled is already true inside it.
        m_bCancelled = true;

        Cancel_Internal();

        // Clearing the owner leaves OperationsThread null once the operation is finished, whether
        // cancelled or executed.
        m_oThread = null;
      }

      /// <summary>
      /// Performs the Operation
      /// </summary>
      protected virtual void Execute_Internal()
      {
      }

      /// <summary>
      /// Executes this instance.
      /// </summary>
      internal void Execute()
      {
        // A cancelled operation does nothing here but still drops its owner reference.
        if (!m_bCancelled)
          Execute_Internal();

        m_oThread = null;
      }

      /// <summary>
      /// Queueds the specified o thread.
      /// </summary>
      /// <param name="oThread">The o thread.</param>
      internal void Queued(System.Threading.cOperationsThread oThread)
      {
        m_oThread = oThread;
      }

      /// <summary>
      /// Gets the operations thread.
      /// </summary>
      /// <value>The operations thread.</value>
      public System.Threading.cOperationsThread OperationsThread
      {
        get
        {
          return m_oThread;
        }
      }
    }

    public class cDelegateOperation : cOperationsThread.cOperation
    {
      #region Event On Execute

      private VoidEventHandler onExecuteEvent;

      /// <summary>
      /// Occurs when [event].
      /// </summary>
      public event VoidEventHandler OnExecute
      {
        // Synchronized locks this operation instance, the same lock the worker holds during
        // Execute. Adding or removing a handler therefore waits while the operation runs.
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
          onExecuteEvent += value;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
          onExecuteEvent -= value;
        }
      }

      #endregion

      #region Event On Cancel

      private VoidEventHandler onCancelEvent;

      /// <summary>
      /// Occurs when [event].
      /// </summary>
      public event VoidEventHandler OnCancel
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
          onCancelEvent += value;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
          onCancelEvent -= value;
        }
      }

      #endregion

      #region Construction

      /// <summary>
      /// Initializes a new instance of the <see cref="cDelegateOperation"/> class.
      /// </summary>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      public cDelegateOperation(VoidEventHandler oExecuteDelegate)
        : this(oExecuteDelegate, null)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="cDelegateOperation"/> class.
      /// </summary>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      /// <param name="oTag">The o tag.</param>
      public cDelegateOperation(VoidEventHandler oExecuteDelegate, Object oTag)
        : this(oExecuteDelegate, null, oTag)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="cDelegateOperation"/> class.
      /// </summary>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      /// <param name="oCancelDelegate">The o cancel delegate.</param>
      public cDelegateOperation(VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate)
        : this(oExecuteDelegate, oCancelDelegate, null)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="cDelegateOperation"/> class.
      /// </summary>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      /// <param name="oCancelDelegate">The o cancel delegate.</param>
      /// <param name="oTag">The o tag.</param>
      public cDelegateOperation(VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate, Object oTag)
      {
        // A null execute delegate is allowed. Combining with null leaves the field null, and
        // executing then does nothing.
        onExecuteEvent += oExecuteDelegate;

        if (oCancelDelegate != null)
          onCancelEvent += oCancelDelegate;

        m_oTag = oTag;
      }

      #endregion

      #region Tag

      private object m_oTag = null;

      /// <summary>
      /// Gets or sets the tag data.
      /// </summary>
      /// <value>The tag data</value>
      public object Tag
      {
        get
        {
          return m_oTag;
        }
        set
        {
          m_oTag = value;
        }
      }

      #endregion

      #region Function overrides

      /// <summary>
      /// Performs the Operation
      /// </summary>
      protected override void Execute_Internal()
      {
        if (onExecuteEvent != null)
        {
          onExecuteEvent.Invoke(this);
        }
      }

      /// <summary>
      /// Performs the Operation
      /// </summary>
      protected override void Cancel_Internal()
      {
        if (onCancelEvent != null)
        {
          onCancelEvent.Invoke(this);
        }
      }

      #endregion
    }

    /// <typeparam name="T"></typeparam>
    public class cTypedDelegateOperation<T> : cOperationsThread.cOperation
    {
      #region Event On Execute

      private VoidEventHandler onExecuteEvent;

      /// <summary>
      /// Occurs when [event].
      /// </summary>
      public event VoidEventHandler OnExecute
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
          onExecuteEvent += value;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
          onExecuteEvent -= value;
        }
      }

      #endregion

      #region Event On Cancel

      private VoidEventHandler onCancelEvent;

      /// <summary>
      /// Occurs when [event].
      /// </summary>
      public event VoidEventHandler OnCancel
      {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        add
        {
          onCancelEvent += value;
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        remove
        {
          onCancelEvent -= value;
        }
      }

      #endregion

      #region Construction

      /// <summary>
      /// Initializes a new instance of the <see cref="cTypedDelegateOperation&lt;T&gt;"/> class.
      /// </summary>
      /// <param name="oType">Type of the o.</param>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate)
        : this(oType, oExecuteDelegate, null)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="cTypedDelegateOperation&lt;T&gt;"/> class.
      /// </summary>
      /// <param name="oType">Type of the o.</param>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      /// <param name="oTag">The o tag.</param>
      public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate, Object oTag)
        : this(oType, oExecuteDelegate, null, oTag)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="cTypedDelegateOperation&lt;T&gt;"/> class.
      /// </summary>
      /// <param name="oType">Type of the o.</param>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      /// <param name="oCancelDelegate">The o cancel delegate.</param>
      public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate)
        : this(oType, oExecuteDelegate, oCancelDelegate, null)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="cTypedDelegateOperation&lt;T&gt;"/> class.
      /// </summary>
      /// <param name="oType">Type of the o.</param>
      /// <param name="oExecuteDelegate">The o execute delegate.</param>
      /// <param name="oCancelDelegate">The o cancel delegate.</param>
      /// <param name="oTag">The o tag.</param>
      public cTypedDelegateOperation(T oType, VoidEventHandler oExecuteDelegate, VoidEventHandler oCancelDelegate, Object oTag)
      {
        // The same rules apply as in cDelegateOperation. OpType is only stored; the queue itself
        // never reads it.
        onExecuteEvent += oExecuteDelegate;

        if (oCancelDelegate != null)
          onCancelEvent += oCancelDelegate;

        m_oTag = oTag;
        m_oType = oType;
      }

      #endregion

      #region OpType/Tag

      private T m_oType = default(T);
      private object m_oTag = null;

      /// <summary>
      /// Gets or sets the tag data.
      /// </summary>
      /// <value>The tag data</value>
      public object Tag
      {
        get
        {
          return m_oTag;
        }
        set
        {
          m_oTag = value;
        }
      }

      /// <summary>
      /// Gets or sets the type data.
      /// </summary>
      /// <value>The type data</value>
      public T OpType
      {
        get
        {
          return m_oType;
        }
        set
        {
          m_oType = value;
        }
      }

      #endregion

      #region Function overrides

      /// <summary>
      /// Performs the Operation
      /// </summary>
      protected override void Execute_Internal()
      {
        if (onExecuteEvent != null)
        {
          onExecuteEvent.Invoke(this);
        }
      }

      /// <summary>
      /// Performs the Operation
      /// </summary>
      protected override void Cancel_Internal()
      {
        if (onCancelEvent != null)
        {
          onCancelEvent.Invoke(this);
        }
      }
      #endregion
    }
    #endregion
  }
}

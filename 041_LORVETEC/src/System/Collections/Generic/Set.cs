// Set.cs

using System;
using System.Collections.Generic;
using System.Collections;

namespace System.Collections.Generic
{
  /// <summary>
  /// a mathematical set
  /// </summary>
  [Serializable]
  [System.Diagnostics.DebuggerDisplay("Count = {Count}")]
  [System.Diagnostics.DebuggerTypeProxy(typeof(System.Collections.Generic.CollectionDebugView<>))]
  [System.Runtime.InteropServices.ComVisible(false)]
  internal partial class Set<T> : ICollection<T>
  {
    #region Data

    /// <summary>
    /// Items are kept in insertion order. Uniqueness comes from the Contains checks in the add
    /// paths, which compare with Equals and scan the whole list, so each add costs time
    /// proportional to Count.
    /// </summary>
    protected List<T> m_lSet;

    #endregion

    #region constructor/destructor

    /// <summary>
    /// Initializes a new instance of the <see cref="Set{T}"/> class.
    /// </summary>
    public Set()
    {
      m_lSet = new List<T>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Set{T}"/> class.
    /// </summary>
    /// <param name="nCapacity">Capacity.</param>
    public Set(int nCapacity)
    {
      m_lSet = new List<T>(nCapacity);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Set{T}"/> class.
    /// </summary>
    /// <param name="piEnumerable">The pi enumerable.</param>
    public Set(IEnumerable<T> piEnumerable) : this((IEnumerable)piEnumerable)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Set{T}"/> class.
    /// </summary>
    /// <param name="piEnumerable">The pi enumerable.</param>
    public Set(IEnumerable piEnumerable)
    {
      m_lSet = new List<T>();
      // This goes through AddRange, so nulls and repeats in the source are dropped. The batch
      // events fire before any outside handler can be attached, but a derived class's overrides of
      // OnAddingItems and OnAddedItems still run.
      AddRange(piEnumerable);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the count.
    /// </summary>
    /// <value>The count.</value>
    public int Count
    {
      get
      {
        return m_lSet.Count;
      }
    }

    #endregion

    #region Add

    /// <summary>
    /// Adds the item to set
    /// </summary>
    /// <param name="oObj">The item to add.</param>
    /// <returns>
    /// true if the item is added.
    /// </returns>
    public virtual bool Add(T oObj)
    {
      bool bAdded = false;

      // A value already present is ignored and raises no events. Null is not filtered here, unlike
      // in AddRange.
      if (!Contains(oObj))
      {
        // AddingItem handlers can veto the add; then nothing changes and false is returned.
        if (!OnAddingItem(oObj))
        {
          m_lSet.Add(oObj);

          bAdded = true;

          OnAddedItem(oObj);
        }
      }

      return bAdded;
    }

    /// <summary>
    /// Adds the range.
    /// </summary>
    /// <param name="piEnumerable">The pi enumerable.</param>
    public void AddRange(IEnumerable<T> piEnumerable)
    {
      AddRange((IEnumerable)piEnumerable);
    }

    /// <summary>
    /// Adds the range.
    /// </summary>
    /// <param name="piEnumerable">The pi enumerable.</param>
    public void AddRange(IEnumerable piEnumerable)
    {
      if (piEnumerable != null)
      {
        List<T> lItems = new List<T>();

        // The typed foreach casts each element, so an element that is not a T throws
        // InvalidCastException. Nulls and repeats in the input are dropped so each value is
        // offered once.
        foreach (T oObj in piEnumerable)
        {
          if (oObj != null)
            if (!lItems.Contains(oObj))
              lItems.Add(oObj);
        }

        // The whole batch is vetoed or accepted together. Handlers get the same list that is
        // applied below, so they may also edit it.
        if (OnAddingItems(lItems))
          return;

        foreach (T oObj in lItems)
        {
          // Values already in the set are skipped here but stay in lItems, so AddedItems reports
          // them too. Example: set {1,2} with input [2,3,3,null] gives lItems [2,3], adds only 3,
          // and reports [2,3].
          if (!Contains(oObj))
            m_lSet.Add(oObj);
        }

        // This fires even when nothing new was added.
        OnAddedItems(lItems);
      }
    }

    #endregion

    #region RemoveRange

    /// <summary>
    /// Removes the range.
    /// </summary>
    /// <param name="piEnumerable">The pi enumerable.</param>
    public void RemoveRange(IEnumerable<T> piEnumerable)
    {
      RemoveRange((IEnumerable)piEnumerable);
    }

    /// <summary>
    /// Removes the range.
    /// </summary>
    /// <param name="piEnumerable">The pi enumerable.</param>
    public void RemoveRange(IEnumerable piEnumerable)
    {
      if (piEnumerable != null)
      {
        List<T> lItems = new List<T>();
        foreach (T oObj in piEnumerable)
        {
          if (oObj != null)
            if (!lItems.Contains(oObj))
              lItems.Add(oObj);
        }

        if (OnRemovingItems(lItems))
          return;

        // List.Remove drops the first match, which is the only one while the set holds no repeats.
        // Values not present are ignored but are still reported to RemovedItems.
        foreach (T oObj in lItems)
          m_lSet.Remove(oObj);

        OnRemovedItems(lItems);
      }
    }

    #endregion

    #region Contains

    /// <summary>
    /// Determines whether the specified item is contained.
    /// </summary>
    /// <param name="oObj">The item.</param>
    /// <returns>
    /// 	<c>true</c> if the specified item is contained; otherwise, <c>false</c>.
    /// </returns>
    public virtual bool Contains(T oObj)
    {
      return m_lSet.Contains(oObj);
    }

    #endregion

    #region Remove

    /// <summary>
    /// Removes the specified item.
    /// </summary>
    /// <param name="oObj">The item.</param>
    public virtual void Remove(T oObj)
    {
      // The removal events fire whether or not the item is present.
      if (!OnRemovingItem(oObj))
      {
        m_lSet.Remove(oObj);

        OnRemovedItem(oObj);
      }
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    public virtual void Clear()
    {
      if (!OnClearing())
      {
        m_lSet.Clear();

        OnCleared();
      }
    }

    #endregion

    #region indexers

    /// <summary>
    /// Determines whether the specified object contains the
    /// specified item.
    /// </summary>
    /// <param name="oObj">The o obj.</param>
    /// <returns>
    /// 	<c>true</c> if contains; otherwise, <c>false</c>.
    /// </returns>
    public bool this[T oObj]
    {
      get
      {
        return Contains(oObj);
      }
      set
      {
        // Assigning true adds and false removes, so set[x] = false is the same as Remove(x).
        if (value)
          this.Add(oObj);
        else
          this.Remove(oObj);
      }
    }

    /// <summary>
    /// Items at the specified index.
    /// </summary>
    /// <param name="nIndex">Index of the item.</param>
    /// <returns>the item at the specified index.</returns>
    public T ItemAt(int nIndex)
    {
      // The index follows insertion order and shifts down after a removal. An out-of-range index
      // throws ArgumentOutOfRangeException.
      return m_lSet[nIndex];
    }

    #endregion

    #region Operators

    /// <summary>
    /// Performs an explicit conversion from <see cref="Set&lt;T&gt;"/> to 
    /// <see cref="List&lt;T&gt;"/>.
    /// </summary>
    /// <param name="sSet">The Set</param>
    /// <returns>
    /// The result of the conversion.
    /// </returns>
    public static explicit operator List<T>(Set<T> sSet)
    {
      List<T> lRes = null;

      if (sSet != null)
      {
        // This hands out the backing list itself, not a copy. Changes made through it raise no
        // events and skip the repeat checks. A null set converts to null.
        lRes = sSet.m_lSet;
      }

      return lRes;
    }

    #endregion

    #region ICollection

    void ICollection<T>.Add(T item)
    {
      this.Add(item);
    }

    /// <summary>
    /// Copies to.
    /// </summary>
    /// <param name="array">The array.</param>
    /// <param name="arrayIndex">Index of the array.</param>
    public void CopyTo(T[] array, int arrayIndex)
    {
      m_lSet.CopyTo(array, arrayIndex);
    }

    /// <summary>
    /// Gets a value indicating whether this instance is read only.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if this instance is read only; otherwise, <c>false</c>.
    /// </value>
    public bool IsReadOnly
    {
      get { return false; }
    }

    /// <summary>
    /// This reports true even when the item was absent or the removal was vetoed.
    /// </summary>
    bool ICollection<T>.Remove(T item)
    {
      this.Remove(item);

      return true;
    }


    #endregion
  }
}

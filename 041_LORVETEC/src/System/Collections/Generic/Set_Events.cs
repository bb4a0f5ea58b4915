// Set_Events.cs


using System;
using System.Collections.Generic;

namespace System.Collections.Generic
{
  /// <summary>
  /// a mathematical set
  /// </summary>
  internal partial class Set<T>
  {
    #region Events

    /// <summary>
    /// The cancel delegates share one flag by reference. In a multicast event each handler sees the
    /// value the previous one left, so the last handler to write it decides.
    /// </summary>
    public delegate void CancelEventHandler(Object sender, ref bool bCancel);
    public delegate void CancelItemEventHandler(Object sender, T oItem, ref bool bCancel);
    public delegate void CancelItemsEventHandler(Object sender, List<T> lItems, ref bool bCancel);
    public delegate void ItemEventHandler(Object sender, T oItem);
    public delegate void ItemsEventHandler(Object sender, List<T> lItems);


    /// <summary>
    /// Occurs when [collection changed].
    /// </summary>
    public event EventHandler CollectionChanged;

    /// <summary>
    /// Occurs when [clearing].
    /// </summary>
    public event CancelEventHandler Clearing;

    /// <summary>
    /// Occurs when [cleared].
    /// </summary>
    public event EventHandler Cleared;

    /// <summary>
    /// Occurs when [adding item].
    /// </summary>
    public event Set<T>.CancelItemEventHandler AddingItem;

    /// <summary>
    /// Occurs when [added item].
    /// </summary>
    public event Set<T>.ItemEventHandler AddedItem;

    /// <summary>
    /// Occurs when [adding items].
    /// </summary>
    public event Set<T>.CancelItemsEventHandler AddingItems;

    /// <summary>
    /// Occurs when [added items].
    /// </summary>
    public event Set<T>.ItemsEventHandler AddedItems;

    /// <summary>
    /// Occurs when [removing item].
    /// </summary>
    public event Set<T>.CancelItemEventHandler RemovingItem;

    /// <summary>
    /// Occurs when [removed item].
    /// </summary>
    public event Set<T>.ItemEventHandler RemovedItem;

    /// <summary>
    /// Occurs when [removing items].
    /// </summary>
    public event Set<T>.CancelItemsEventHandler RemovingItems;

    /// <summary>
    /// Occurs when [removed items].
    /// </summary>
    public event Set<T>.ItemsEventHandler RemovedItems;

    /// <summary>
    /// Called when [collection changed].
    /// </summary>
    protected virtual void OnCollectionChanged()
    {
      // dispatch event
      if (CollectionChanged != null)
      {
        // The argument is null rather than EventArgs.Empty, so handlers must not dereference it.
        CollectionChanged(this, null);
      }
    }

    /// <summary>
    /// Called when [clearing].
    /// </summary>
    /// <returns>
    /// true, if the the clear operation is canceled.
    /// </returns>
    protected virtual bool OnClearing()
    {
      // Dispatch event
      bool bCancel = false;

      // Returns true to cancel. With no subscribers it returns false and the clear goes ahead.
      if (Clearing != null)
      {
        Clearing(this, ref bCancel);
      }

      return bCancel;
    }

    /// <summary>
    /// Called when [cleared].
    /// </summary>
    protected virtual void OnCleared()
    {
      // Dispatch event
      if (Cleared != null)
      {
        Cleared(this, null);
      }

      // CollectionChanged always follows the specific event, so its handlers see the set already
      // changed. An override that skips the base call also suppresses CollectionChanged. Nothing
      // is raised after a veto.
      OnCollectionChanged();
    }

    /// <summary>
    /// Called when [adding item].
    /// </summary>
    /// <param name="oItem">The o item.</param>
    /// <returns>
    /// true, if the the operation is canceled.
    /// </returns>
    protected virtual bool OnAddingItem(T oItem)
    {
      // Dispatch event
      bool bCancel = false;

      if (AddingItem != null)
      {
        // This is raised before the item is stored, so Contains still returns false inside the
        // handler.
        AddingItem(this, oItem, ref bCancel);
      }

      return bCancel;
    }

    /// <summary>
    /// Called when [added item].
    /// </summary>
    /// <param name="oItem">The o item.</param>
    protected virtual void OnAddedItem(T oItem)
    {
      // Dispatch event
      if (AddedItem != null)
      {
        AddedItem(this, oItem);
      }

      OnCollectionChanged();
    }

    /// <summary>
    /// Called when [adding items].
    /// </summary>
    /// <param name="lItems">The items</param>
    /// <returns>
    /// true, if the the operation is canceled.
    /// </returns>
    protected virtual bool OnAddingItems(List<T> lItems)
    {
      // Dispatch event
      bool bCancel = false;

      if (AddingItems != null)
      {
        // lItems is the very list the caller applies after this returns, already free of nulls and
        // repeats. A handler can remove entries to filter the batch instead of vetoing all of it.
        AddingItems(this, lItems, ref bCancel);
      }

      return bCancel;
    }

    /// <summary>
    /// Called when [added items].
    /// </summary>
    /// <param name="lItems">The items</param>
    protected virtual void OnAddedItems(List<T> lItems)
    {
      // Dispatch event
      if (AddedItems != null)
      {
        // lItems may include values that were already present before the call.
        AddedItems(this, lItems);
      }

      OnCollectionChanged();
    }

    /// <summary>
    /// Called when [removing item].
    /// </summary>
    /// <param name="oItem">The o item.</param>
    /// <returns>
    /// true, if the the operation is canceled.
    /// </returns>
    protected virtual bool OnRemovingItem(T oItem)
    {
      // Dispatch event
      bool bCancel = false;

      if (RemovingItem != null)
      {
        // This is raised even when the item is not in the set.
        RemovingItem(this, oItem, ref bCancel);
      }

      return bCancel;
    }

    /// <summary>
    /// Called when [removed item].
    /// </summary>
    /// <param name="oItem">The o item.</param>
    protected virtual void OnRemovedItem(T oItem)
    {
      // Dispatch event
      if (RemovedItem != null)
      {
        RemovedItem(this, oItem);
      }

      OnCollectionChanged();
    }

    /// <summary>
    /// Called when [removing items].
    /// </summary>
    /// <param name="lItems">The items.</param>
    /// <returns>
    /// true, if the the operation is canceled.
    /// </returns>
    protected virtual bool OnRemovingItems(List<T> lItems)
    {
      // Dispatch event
      bool bCancel = false;

      if (RemovingItems != null)
      {
        // This is the same list that is removed afterwards, so entries a handler takes out here
        // stay in the set.
        RemovingItems(this, lItems, ref bCancel);
      }

      return bCancel;
    }

    /// <summary>
    /// Called when [removed items].
    /// </summary>
    /// <param name="lItems">The items</param>
    protected virtual void OnRemovedItems(List<T> lItems)
    {
      // Dispatch event
      if (RemovedItems != null)
      {
        // The list may include values that were never in the set.
        RemovedItems(this, lItems);
      }

      OnCollectionChanged();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
    /// </returns>
    public IEnumerator<T> GetEnumerator()
    {
      // This enumerates the backing list directly. Changing the set during a foreach makes the
      // next MoveNext throw InvalidOperationException.
      return m_lSet.GetEnumerator();
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"></see> object that can be used to iterate through the collection.
    /// </returns>
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return m_lSet.GetEnumerator();
    }

    #endregion
  }
}

namespace System.Collections.Generic
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Runtime.InteropServices;

	/// <summary>
	/// List Extended for using all the features of the list generic plus extre functionality. 
	/// </summary>
	[Serializable, ComVisible(false), DebuggerTypeProxy(typeof(CollectionDebugView<>)), DebuggerDisplay("Count = {Count}")]
    internal class ListEx<T> : IList<T>, ICollection<T>, IEnumerable<T>, IEnumerable
    {
        /// <summary>
        /// All storage is delegated to this list, and every change made through the public methods
        /// raises its events.
        /// </summary>
        List<T> m_lList;

        #region Delegates and Events

        /// <summary>
        /// Collection Changed Event handler.
        /// </summary>
        public event EventHandler CollectionChanged;

        /// <summary>
        /// Clearing Event Handler.
        /// </summary>
        public event CancelEventHandler Clearing;

        /// <summary>
        /// Cleared Event Handler.
        /// </summary>
        public event EventHandler Cleared;

        /// <summary>
        /// Adding item Event OnHandler.
        /// </summary>
        public event CancelItemEventHandler AddingItem;

        /// <summary>
        /// Added item Event handler.
        /// </summary>
        public event ItemEventHandler AddedItem;

        /// <summary>
        /// Adding Items Event handler.
        /// </summary>
        public event CancelItemsEventHandler AddingItems;

        /// <summary>
        /// Added items Event handler.
        /// </summary>
        public event ItemsEventHandler AddedItems;

        /// <summary>
        /// Removing item Event handler.
        /// </summary>
        public event CancelItemEventHandler RemovingItem;

        /// <summary>
        /// Removed item Event handler.
        /// </summary>
        public event ItemEventHandler RemovedItem;

        /// <summary>
        /// Removing items Eventhandler.
        /// </summary>
        public event CancelItemsEventHandler RemovingItems;

        /// <summary>
        /// Events fired when items are removed from Collection. returns List of removed items.
        /// </summary>
        public event ItemsEventHandler RemovedItems;

        /// <summary>
        /// Aspecial event handler that allows the event to be cancelled.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="bCancel">Set to true to cancel event.</param>
        public delegate void CancelEventHandler(object sender, ref bool bCancel);

        /// <summary>
        /// Aspecial event handler that allows the event to be cancelled.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="oItem">Item being added or removed from collection.</param>
        /// <param name="bCancel">Set to true to cancel event.</param>
        public delegate void CancelItemEventHandler(object sender, T oItem, ref bool bCancel);

        /// <summary>
        /// Aspecial event handler that allows the event to be cancelled.
        /// </summary>
        /// <param name="sender">The object sending the event.</param>
        /// <param name="lItems">List Item being added, being removed from collection.</param>
        /// <param name="bCancel">Set to true to cancel event.</param>
        public delegate void CancelItemsEventHandler(object sender, List<T> lItems, ref bool bCancel);

        /// <summary>
        /// Event handler for events which reference and item.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="oItem">The item being referenced.</param>
        public delegate void ItemEventHandler(object sender, T oItem);

        /// <summary>
        /// Event handler for events which reference list of items.
        /// </summary>
        /// <param name="sender">The sending object.</param>
        /// <param name="lItems">List of items being referenced.</param>
        public delegate void ItemsEventHandler(object sender, List<T> lItems);

        #endregion

        /// <summary>
        /// Default constructor.
        /// </summary>
		public ListEx()
		{
			m_lList = new List<T>();
		}

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="oCollection"></param>
		public ListEx(System.Collections.IEnumerable oCollection)
		{
			// The argument must hold only T items; the cast throws InvalidCastException if it does
			// not implement IEnumerable<T>.
			m_lList = new List<T>((IEnumerable<T>)oCollection);
		}

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="oCollection"></param>
		public ListEx(IEnumerable<T> oCollection)
		{
			m_lList = new List<T>(oCollection);
		}

        /// <summary>
        /// Array constructor.
        /// </summary>
        /// <param name="pItems"></param>
		public ListEx(params T[] pItems)
		{
			m_lList = new List<T>((IEnumerable<T>)pItems);
		}

        /// <summary>
        /// Constructor which allows for inital capacity of the list.
        /// </summary>
        /// <param name="nCapacity"></param>
        public ListEx(int nCapacity)
        {
            m_lList = new List<T>(nCapacity);
        }

		#region Add Remove Clear and To Array
		/// <summary>
		/// OnCollectionChanged event.
		/// </summary>
		protected virtual void OnCollectionChanged()
		{
			// CollectionChanged is raised with null event args, so handlers must not dereference
			// e.
			if (this.CollectionChanged != null)
			{
				this.CollectionChanged(this, null);
			}
		}

		/// <summary>
		/// Clearing event which is fired when the collection is about to be cleared.
		/// </summary>
		/// <returns>True if actions for clear should be cancelled.</returns>
		protected virtual bool OnClearing()
		{
			bool bCancel = false;
			if (this.Clearing != null)
			{
				// Every subscribed handler receives the same ref flag, so a later handler can
				// clear a cancel set by an earlier one.
				this.Clearing(this, ref bCancel);
			}

			return bCancel;
		}

		/// <summary>
		/// Cleared event which is called when clear method is called.
		/// </summary>
		protected virtual void OnCleared()
		{
			if (this.Cleared != null)
			{

				this.Cleared(this, null);
			}
			// Every "after" event is followed by CollectionChanged, so one Clear raises it twice:
			// once from RemovedItems and once from Cleared.
			OnCollectionChanged();
		}

		/// <summary>
		/// Event that occurs when an item is about to be added to the collection.
		/// </summary>
		/// <param name="oItem">The object being added to this Generic Collection List.</param>
		/// <returns>returns bool cancel event status.</returns>
		protected virtual bool OnAddingItem(T oItem)
		{
			bool bCancel = false;
			if (this.AddingItem != null)
			{
				this.AddingItem(this, oItem, ref bCancel);
			}

			return bCancel;
		}

		/// <summary>
		/// Event that occurs when an item is added to the collection.
		/// </summary>
		/// <param name="oItem">The object being added to Generic Collection List.</param>
		protected virtual void OnAddedItem(T oItem)
		{
			if (this.AddedItem != null)
			{
				this.AddedItem(this, oItem);
			}

			this.OnCollectionChanged();
		}

		/// <summary>
		/// Fired when items are about to be added to the collection.
		/// </summary>
		/// <param name="lItems">List of objects to be added to collection.</param>
		/// <returns>returns cancel event status.</returns>
		protected virtual bool OnAddingItems(List<T> lItems)
		{
			bool bCancel = false;
			if (this.AddingItems != null)
			{
				this.AddingItems(this, lItems, ref bCancel);
			}

			return bCancel;
		}

		/// <summary>
		/// Fired when items are added collection for <see cref="AddRange(IEnumerable{T})"/>
		/// </summary>
		/// <param name="lItems">List of items added to collection</param>
		protected virtual void OnAddedItems(List<T> lItems)
		{
			if (this.AddedItems != null)
			{
				this.AddedItems(this, lItems);
			}

			this.OnCollectionChanged();
		}

		/// <summary>
		/// Fired when just before item is being removed from collection.
		/// </summary>
		/// <param name="oItem">The object to be Removed.</param>
		/// <returns>true if remove event is cancelled.</returns>
		protected virtual bool OnRemovingItem(T oItem)
		{
			bool bCancel = false;
			if (this.RemovingItem != null)
			{
				this.RemovingItem(this, oItem, ref bCancel);
			}
			return bCancel;
		}

		/// <summary>
		/// Fired just after item is removed from collection.
		/// </summary>
		/// <param name="oItem">The item to be removed.</param>
		protected virtual void OnRemovedItem(T oItem)
		{
			if (this.RemovedItem != null)
			{
				this.RemovedItem(this, oItem);
			}

			this.OnCollectionChanged();
		}

		/// <summary>
		/// Fired just before items are about to be removed from collection.
		/// </summary>
		/// <param name="lItems">The items to be removed.</param>
		/// <returns>True is remove action should be cancelled.</returns>
		protected virtual bool OnRemovingItems(List<T> lItems)
		{
			bool bCancel = false;
			if (this.RemovingItems != null)
			{
				this.RemovingItems(this, lItems, ref bCancel);
			}

			return bCancel;
		}

		/// <summary>
		/// Fired after items are removed from collection.
		/// </summary>
		/// <param name="lItems">Items removed from collection.</param>
		protected virtual void OnRemovedItems(List<T> lItems)
		{
			if (this.RemovedItems != null)
			{
				this.RemovedItems(this, lItems);
			}

			this.OnCollectionChanged();
		}

		/// <summary>
		/// Copies the elements of the <see cref="ListEx{T}"/> 
		/// to a new array.</summary>
		/// <returns>An array containing copies of the elements of the <see cref="ListEx{T}"/>.</returns>
		public T[] ToArray()
		{
			return this.m_lList.ToArray();
		}

		/// <summary>
		/// Add an this Generic Collection List.
		/// </summary>
		/// <param name="oItem">Object to be added to Generic Collection List.</param>
		public void Add(T oItem)
		{
			// A handler that cancels stops the add silently; the caller gets no indication.
			if (this.OnAddingItem(oItem))
			{
				return;
			}

			this.m_lList.Add(oItem);
			this.OnAddedItem(oItem);
		}

        /// <summary>
        /// Add an this Generic Collection List.
        /// </summary>
        /// <param name="oCollection">Collection of oItem objects to be added to Generic Collection List.</param>
		public void AddRange(System.Collections.IEnumerable oCollection)
		{
			// The argument must implement IEnumerable<T>, or the cast throws.
			this.AddRange((IEnumerable<T>)oCollection);
		}

        /// <summary>
        /// Smart add range which is aware of events.
        /// </summary>
        /// <param name="oCollection">The objects to be added.</param>
		public void AddRange(IEnumerable<T> oCollection)
		{
			// Copies the input first, so handlers and the list see the same fixed items even when
			// the source is lazy or changes.
			List<T> lItems = new List<T>(oCollection);
			if (this.OnAddingItems(lItems))
			{
				return;
			}

			this.m_lList.AddRange(lItems);
			this.OnAddedItems(lItems);
		}

		/// <summary>
		/// Clear All objects from collection.
		/// </summary>
		public void Clear()
		{
			List<T> lItems = null;
			if (this.OnClearing())
			{
				return;
			}

			// The copy of the removed items is made only when someone listens; otherwise
			// RemovedItems is raised with null.
			if (this.RemovedItems != null)
			{
				lItems = new List<T>(this.m_lList);
			}

			// Items are removed before the events fire, so handlers already see an empty list.
			this.m_lList.Clear();
			this.OnRemovedItems(lItems);
			this.OnCleared();
		}

		/// <summary>
		/// Remove an item as derived from interface IList.
		/// </summary>
		/// <param name="oItem">Item to remove.</param>
		/// <returns>TRUE is removed, FALSE is cancelled or value could not be found in collection.</returns>
		public bool Remove(T oItem)
		{
			if (this.OnRemovingItem(oItem))
			{
				return false;
			}

			// RemovedItem fires even when the item was not found and Remove returns false.
			bool bRH = this.m_lList.Remove(oItem);
			this.OnRemovedItem(oItem);
			return bRH;
		}

		/// <summary>
		/// Remove selection of items from Generic Collection List.
		/// </summary>
		/// <param name="oMatch">Matching criteria.</param>
		/// <returns>Count of items removed.</returns>
		public int RemoveAll(Predicate<T> oMatch)
		{
			// gain the list of items test in advance of removing from collection.
			// do not want a change of state whilst iterating.
			List<T> lItems = new List<T>();
			// The matches are collected first because changing m_lList while it is being
			// enumerated would throw.
			foreach (T oT in this.m_lList)
			{
				if (oMatch(oT))
				{
					lItems.Add(oT);
				}
			}

			// Cancellation is asked for only when a removing or removed handler is attached.
			if (this.RemovingItems != null || this.RemovedItems != null)
			{
				if (this.OnRemovingItems(lItems))
				{
					return 0;
				}
			}

			// remove items from the list.
			foreach (T oT in lItems)
			{
				// Remove takes the first equal element, so with duplicates it removes by value and
				// not necessarily the matched instances.
				this.m_lList.Remove(oT);
			}

			this.OnRemovedItems(lItems);
			return lItems.Count;
		}

		/// <summary>
		/// Remove specified item at.
		/// </summary>
		/// <param name="index">Index of element to be removed.</param>
		public void RemoveAt(int index)
		{
			// An out-of-range index, or any exception thrown by a handler, is passed on to the
			// caller.
			try
			{
				T tValue = this.m_lList[index];
				// Removes the item at this index, even when an equal item appears earlier.
				if (this.OnRemovingItem(tValue))
				{
					return;
				}

				this.m_lList.RemoveAt(index);
				this.OnRemovedItem(tValue);
			}
			catch
			{
				throw;
			}
		}

		/// <summary>
		/// Does this collection contain selected value?
		/// </summary>
		/// <param name="value">searched value.</param>
		/// <returns>true if object is present in the list.</returns>
		public bool Contains(object value)
		{
			// Throws InvalidCastException when the value is not a T.
			return this.m_lList.Contains((T)(object)value);
		}

		/// <summary>
		/// Gain the index of object.
		/// </summary>
		/// <param name="oItem">required field.</param>
		/// <returns>index.</returns>
		public int IndexOf(T oItem)
		{
			return this.m_lList.IndexOf(oItem);
		}

		/// <summary>
		/// Insert object at a particular index.
		/// </summary>
		/// <param name="index">index to insert element.</param>
		/// <param name="oItem">elemnt being inserted.</param>
		public void Insert(int index, T oItem)
		{
			if (this.OnAddingItem(oItem))
			{
				return;
			}

			this.m_lList.Insert(index, oItem);
			this.OnAddedItem(oItem);
		}

		/// <summary>
		/// Index accessor.
		/// </summary>
		/// <param name="index">index to access.</param>
		/// <returns>element which sits at this index.</returns>
		public T this[int index]
		{
			get
			{
				return this.m_lList[index];
			}

			set
			{
				// The setter counts as an add: it raises AddingItem and AddedItem for the new
				// value, and nothing is raised for the value it replaces.
				if (this.OnAddingItem(value))
				{
					return;
				}

				this.m_lList[index] = value;
				this.OnAddedItem(value);
			}
		}
		#endregion

		#region Interface IEnumerable<T>  Implementation
		/// <summary>
		/// Determines whether an element is in the list. 
		/// </summary>
		/// <param name="item">Value to search for.</param>
		/// <returns>True found in list.</returns>
		public bool Contains(T item)
		{
			return this.m_lList.Contains(item);
		}

		/// <summary>
		/// Copies the elements of the List to array selected
		/// </summary>
		/// <param name="array">Target array.</param>
		/// <param name="arrayIndex">array index.</param>
		public void CopyTo(T[] array, int arrayIndex)
		{
			this.m_lList.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// Gets the number of elements contained in the current instance
		/// of the collection.
		/// </summary>
		public int Count
		{
			get
			{
				return this.m_lList.Count;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the current instance of the collection
		/// is read-only.
		/// </summary>
		public bool IsReadOnly
		{
			get
			{
				// Always writable, whichever constructor was used.
				return false;
			}
		}

		/// <summary>
		/// Returns an enumerator that iterates through the List
		/// </summary>
		/// <returns>valid enumerator</returns>
		public IEnumerator<T> GetEnumerator()
		{
			// This is the inner list's enumerator, so it bypasses the events and fails if the list
			// is modified during enumeration.
			return this.m_lList.GetEnumerator();
		}

		/// <summary>
		/// Get the enumerator as an System.Collection.Enumerator
		/// Note this is the non-generic interface method, not the
		/// method which returns the generic enumerator.
		/// </summary>
		/// <returns>valid enumeratior.</returns>
		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.m_lList.GetEnumerator();
		}

		#endregion
	}
}

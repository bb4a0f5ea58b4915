namespace System.Collections.Generic
{
	using System;
	using System.Diagnostics;

	/// <summary>
	/// Debugger view which shows the items of a collection.
	/// </summary>
	internal sealed class CollectionDebugView<T>
	{
		/// <summary>
		/// The debugger uses this view to show the items as a flat array in place of the wrapper's
		/// fields.
		/// </summary>
		private ICollection<T> m_piCollection;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="piCollection">The collection being viewed.</param>
		public CollectionDebugView(ICollection<T> piCollection)
		{
			if (piCollection == null)
			{
				throw new ArgumentNullException("collection");
			}
			m_piCollection = piCollection;
		}

		/// <summary>
		/// The items of the collection.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.RootHidden)]
		public T[] Items
		{
			get
			{
				// Snapshots the items on each access, so the debugger always sees the current
				// contents.
				T[] pItems = new T[m_piCollection.Count];
				m_piCollection.CopyTo(pItems, 0);
				return pItems;
			}
		}
	}
}

// Tree.cs

using System;
using System.Collections.Generic;

namespace System.Collections.Generic
{
  /// <summary>
  /// tree datastructure
  /// </summary>
  [System.Diagnostics.DebuggerDisplay("Name = {Name}  FullPath = {FullPath}")]
  internal class Tree<T>
  {
    #region Data

    /// <summary>
    /// The name is one path segment. A name containing a backslash cannot be reached through the
    /// path indexer, which splits on that character.
    /// </summary>
    private string m_sName = "";
    private T m_oValue = default(T);
    private ListEx<Tree<T>> m_lChildren = new ListEx<Tree<T>>();
    private Tree<T> m_oParent = null;

    #endregion

    #region Construction

    /// <summary>
    /// Initializes a new instance of the <see cref="Tree&lt;T&gt;"/> class.
    /// </summary>
    public Tree()
      : this("", default(T))
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Tree&lt;T&gt;"/> class.
    /// </summary>
    /// <param name="sName">Name of the s.</param>
    /// <param name="oValue">The o value.</param>
    public Tree(string sName, T oValue)
    {
      m_sName = sName;
      m_oValue = oValue;

      // These handlers keep m_oParent in step with the children list, so adding or removing
      // through Children updates Parent.
      m_lChildren.AddedItem += new ListEx<Tree<T>>.ItemEventHandler(m_lChildren_AddedItem);
      m_lChildren.AddedItems += new ListEx<Tree<T>>.ItemsEventHandler(m_lChildren_AddedItems);
      m_lChildren.RemovedItem += new ListEx<Tree<T>>.ItemEventHandler(m_lChildren_RemovedItem);
      m_lChildren.RemovedItems += new ListEx<Tree<T>>.ItemsEventHandler(m_lChildren_RemovedItems);
    }

    /// <summary>
    /// Handles the AddedItem event of the m_lChildren control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="oItem">The o item.</param>
    private void m_lChildren_AddedItem(object sender, Tree<T> oItem)
    {
      // remove from the original parent
      if (oItem.Parent != null)
      {
        // The node is detached from its old parent first so it is never listed under two parents.
        // That removal clears m_oParent through the old parent's handler, before it is set below.
        oItem.Parent.Children.Remove(oItem);
      }

      oItem.m_oParent = this;
    }

    private void m_lChildren_AddedItems(object sender, List<Tree<T>> lItems)
    {
      foreach (Tree<T> oItem in lItems)
        m_lChildren_AddedItem(sender, oItem);
    }

    private void m_lChildren_RemovedItem(object sender, Tree<T> oItem)
    {
      oItem.m_oParent = null;
    }

    private void m_lChildren_RemovedItems(object sender, List<Tree<T>> lItems)
    {
      foreach (Tree<T> oItem in lItems)
        m_lChildren_RemovedItem(sender, oItem);
    }

    #endregion

    #region Nav props

    /// <summary>
    /// Gets or sets the name.
    /// </summary>
    /// <value>The name.</value>
    public string Name
    {
      get
      {
        return m_sName;
      }
      set
      {
        m_sName = value;
      }
    }

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    /// <value>The value.</value>
    public T Value
    {
      get
      {
        return m_oValue;
      }
      set
      {
        m_oValue = value;
      }
    }

    /// <summary>
    /// Gets the children.
    /// </summary>
    /// <value>The children.</value>
    public IList<Tree<T>> Children
    {
      get
      {
        return m_lChildren;
      }
    }

    /// <summary>
    /// Gets the parent.
    /// </summary>
    /// <value>The parent.</value>
    public Tree<T> Parent
    {
      get
      {
        return m_oParent;
      }
    }

    /// <summary>
    /// Gets the root.
    /// </summary>
    /// <value>The root.</value>
    public Tree<T> Root
    {
      get
      {
        Tree<T> oRes = this;

        if (m_oParent != null)
        {
          // Parent links are walked recursively, so the cost grows with depth.
          return m_oParent.Root;
        }

        return oRes;
      }
    }

    /// <summary>
    /// Gets the ancestors.
    /// </summary>
    /// <value>The ancestors.</value>
    public List<Tree<T>> Ancestors
    {
      get
      {
        List<Tree<T>> lItems = null;

        if (m_oParent != null)
        {
          // The list is built root first: for the node reached by "a\b\c" it is [root, a, b]. A
          // new list is made on each call, so callers may change it.
          lItems = m_oParent.Ancestors;
          lItems.Add(m_oParent);
        }
        else
        {
          lItems = new List<Tree<T>>();
        }

        return lItems;
      }
    }

    /// <summary>
    /// Gets the full path.
    /// </summary>
    /// <value>The full path.</value>
    public string FullPath
    {
      get
      {
        string sPath = "";

        if (m_oParent != null)
        {
          // Trimming avoids a doubled separator below an unnamed root. That root gives "\", its
          // child "a" gives "\a", and a child "b" of that gives "\a\b". A named root appears in
          // the path, e.g. "\r\a".
          sPath = m_oParent.FullPath.TrimEnd(new char[] { '\\' });
        }

        sPath = sPath + "\\" + m_sName;

        return sPath;
      }
    }

    /// <summary>
    /// Gets or sets the value with the specified path.
    /// </summary>
    /// <value></value>
    public T this[string sPath]
    {
      get
      {
        T oVal = default(T);

        // Reading never creates nodes; a missing path yields default(T).
        Tree<T> oItem = GetNodeByPath(sPath, false);

        if (oItem != null)
        {
          oVal = oItem.Value;
        }

        return oVal;
      }
      set
      {
        // Writing creates every missing node along the path, so oItem is never null here.
        Tree<T> oItem = GetNodeByPath(sPath, true);

        oItem.Value = value;
      }
    }

    #endregion

    #region Utility functions

    /// <summary>
    /// Gets the node by path.
    /// </summary>
    /// <param name="sPath">The s path.</param>
    /// <param name="bAddNew">if set to <c>true</c> [b add new].</param>
    /// <returns></returns>
    private Tree<T> GetNodeByPath(String sPath, bool bAddNew)
    {
      Tree<T> oRes = null;

      // Paths are relative to this node and outer backslashes are ignored. "a\b" and "\a\b\"
      // address the same node, and an empty path addresses this node.
      sPath = sPath.Trim(new char[] { '\\' });

      // find the deepest child already in place
      int nInd = sPath.LastIndexOf('\\');

      Tree<T> oParent = null;
      string sParentPath = "";
      string sChildName = "";

      if (nInd == -1)
      {
        oParent = this;
        sChildName = sPath;
      }
      else
      {
        // The path is split at the last separator and the parent is resolved recursively: "a\b\c"
        // looks up "a\b" first, then child "c". The parent part is trimmed again, so a doubled
        // separator such as "a\\b" resolves like "a\b".
        sParentPath = sPath.Substring(0, nInd);
        sChildName = sPath.Substring(nInd + 1);

        oParent = GetNodeByPath(sParentPath, bAddNew);
      }

      if (oParent != null)
      {
        // The child name is empty only when the trimmed path is empty, in which case the result is
        // the parent itself.
        if (sChildName != "")
        {
          // Names match exactly and case-sensitively; with duplicate names the first child wins.
          oRes = oParent.FindChild(sChildName);

          if (oRes == null)
          {
            if (bAddNew)
            {
              oRes = new Tree<T>();
              oRes.Name = sChildName;
              // Adding through Children sets the new node's Parent via the AddedItem handler.
              oParent.Children.Add(oRes);
            }
          }
        }
        else
          oRes = oParent;
      }

      return oRes;
    }

    private Tree<T> FindChild(string sName)
    {
      Tree<T> oRes = null;

      foreach (Tree<T> oTree in m_lChildren)
      {
        if (oTree.Name == sName)
        {
          oRes = oTree;
          break;
        }
      }

      return oRes;
    }

    #endregion
  }
}

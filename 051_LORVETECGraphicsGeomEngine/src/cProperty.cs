/*
 * Stores a named, typed value and offers static lookups over arrays or ArrayLists of such
 * properties. The SafeValue setter converts an incoming value according to Type, and
 * AssignDefaultValue fills Value with an empty or zero value for that Type. Name lookups ignore
 * case and, if that fails, retry with the name cut to 10 characters. Type lookups return the first
 * property of that type. Each GetProperty overload wraps the matching IndexOfProperty and turns -1
 * into null.
 */
using System;
using System.Collections;

namespace LORVETEC.Graphics.GeomEngine
{
  [System.Serializable]
  public class cProperty
  {
    public string Name;
    public ePropertyTypes Type;
    public object Value;

    public cProperty()
    {
      Name = string.Empty;
      Type = ePropertyTypes.Unknown;
    }

    /// <summary>
    /// Value is copied by reference, so an array value ends up shared between both instances.
    /// </summary>
    public cProperty(cProperty oProperty)
    {
      Name  = oProperty.Name;
      Type  = oProperty.Type;
      Value = oProperty.Value;
    }

    public cProperty(string sName, ePropertyTypes eType, object oValue)
    {
      Name  = sName;
      Type  = eType;
      Value = oValue;
    }

    public object SafeValue
    {
      get
      {
        return Value;
      }
      // Integer, Double and String values are converted on assignment, and every other type is
      // stored as given. For String, a null value throws on ToString.
      set
      {
        switch (Type)
        {
          case ePropertyTypes.Integer: Value = ClassHelper.ToInt32 (value) ;break;
          case ePropertyTypes.Double:  Value = ClassHelper.ToDouble(value) ;break;
          case ePropertyTypes.String:  Value =                 value.ToString() ;break;
          default:                         Value =                                       value ;break;
        }
      }
    }

    public void AssignDefaultValue()
    {
      switch (Type)
      {
        case ePropertyTypes.Integer : Value = 0                        ; break;
        case ePropertyTypes.IntegerP: Value = new int   [ 0 ]          ; break;
        case ePropertyTypes.Double  : Value = 0                        ; break;
        case ePropertyTypes.DoubleP : Value = new double[ 0 ]          ; break;
        case ePropertyTypes.String  : Value = string.Empty             ; break;
        case ePropertyTypes.StringP : Value = new string[ 0 ]          ; break;
        case ePropertyTypes.PropertyP: Value = new cProperty[ 0 ]    ; break;
        case ePropertyTypes.Boolean : Value = false                    ; break;
        default                     : Value = null                     ; break;
      }
    }

    /// <summary>
    /// Case-insensitive match where the first match wins. A null array, or a name matching nothing,
    /// gives -1.
    /// </summary>
    public static int IndexOfProperty(string name, cProperty[] pProperties)
    {
      if (pProperties != null)
      {
        int n, N = pProperties.GetLength(0);

        for (n=0; n<N; n++)
        {
          if (string.Compare(name, pProperties[n].Name, true)==0)
          {
            return n;
          }
        }

        // Fallback for names longer than 10 characters: "ThicknessValue" becomes "ThicknessV" and
        // then matches a property named "thicknessv". Names of 10 characters or fewer skip this
        // second pass.
        if (name.Length>10)
        {
          name = name.Substring(0, 10);

          for (n=0; n<N; n++)
          {
            if (string.Compare(name, pProperties[n].Name, true)==0)
            {
              return n;
            }
          }
        }
      }

      return -1;
    }

    public static int IndexOfProperty(string name, ArrayList oProperties)
    {
      // Copies the list into a typed array first. An element that is not a cProperty makes ToArray
      // throw, and a null list throws here instead of returning -1.
      return IndexOfProperty(name, (cProperty[])oProperties.ToArray(typeof(cProperty)));
    }

    /// <summary>
    /// Returns the index of the first property whose Type equals the requested type, or -1.
    /// </summary>
    public static int IndexOfProperty(ePropertyTypes ePropertyType, cProperty[] pProperties)
    {
      if (pProperties != null)
      {
        int n, N = pProperties.GetLength(0);

        for (n=0; n<N; n++)
        {
          if (pProperties[n].Type == ePropertyType)
          {
            return n;
          }
        }
      }

      return -1;
    }

    public static int IndexOfProperty(ePropertyTypes ePropertyType, ArrayList oProperties)
    {
      if (oProperties != null)
      {
        int n, N = oProperties.Count;

        for (n=0; n<N; n++)
        {
          if (((cProperty)oProperties[n]).Type == ePropertyType)
          {
            return n;
          }
        }
      }

      return -1;
    }

    public static cProperty GetProperty(string name, cProperty[] pProperties)
    {
      int ndx = IndexOfProperty(name, pProperties);

      // -1 from the lookup means no match, so the caller gets null rather than an index error.
      if (ndx==-1)
      {
        return null;
      }

      return pProperties[ndx];
    }

    public static cProperty GetProperty(string name, ArrayList oProperties)
    {
      int ndx = IndexOfProperty(name, oProperties);

      if (ndx==-1)
      {
        return null;
      }

      // The element at a found index is returned through "as", giving null if it is not a
      // cProperty.
      return oProperties[ndx] as cProperty;
    }

    public static cProperty GetProperty(ePropertyTypes ePropertyType, cProperty[] pProperties)
    {
      int ndx = IndexOfProperty(ePropertyType, pProperties);

      if (ndx==-1)
      {
        return null;
      }

      return pProperties[ndx];
    }

    public static cProperty GetProperty(ePropertyTypes ePropertyType, ArrayList oProperties)
    {
      int ndx = IndexOfProperty(ePropertyType, oProperties);

      if (ndx==-1)
      {
        return null;
      }

      return oProperties[ndx] as cProperty;
    }
  }
}

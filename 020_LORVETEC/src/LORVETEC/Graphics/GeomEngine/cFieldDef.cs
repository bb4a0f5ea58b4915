/*
 * Describes one attribute column and converts values between the forms they arrive in and the
 * ePropertyTypes stored in cProperty. The incoming forms are reader column types, text and boxed
 * .NET values. GetBasicType maps a .NET type to an ePropertyTypes, and GetObjectType maps it back.
 * ToPropertyValue and ToStringValue move values to and from text, both with
 * ClassHelper.EngCultureInfo and '|' between array items. ToPropertyDef builds the cProperty
 * holding a field's starting value.
 */
using System;
using System.Collections;
using System.Globalization;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Definition of one attribute field: name, type, width and decimals, plus the editing hints
	/// (alias, default value, enumerated values, state).
	/// </summary>
	[Serializable]
	public class cFieldDef
	{
		/// <summary>
		/// Bit flags that combine: Visible | ReadOnly is 3. New definitions start as Visible only.
		/// </summary>
		[Flags]
		public enum eFieldStates
		{
			None		= 0x0000,
			Visible		= 0x0001,
			ReadOnly	= 0x0002
		}

		public string Name = string.Empty;
		public string AliasName = null;
		public ePropertyTypes Type = ePropertyTypes.Unknown;
		/// <summary>
		/// -1 when no width was given, as with the two-argument constructor.
		/// </summary>
		public int Width = -1;
		public int Decimals = 0;
		public object DefaultValue = null;
		/// <summary>
		/// Allowed values for the field; the copy constructor shares this table rather than
		/// duplicating it.
		/// </summary>
		public Hashtable AvailableEnumValues = null;
		public eFieldStates State = eFieldStates.Visible;
		/// <summary>True when the field's values are looked up in a related geographic database.</summary>
		public bool IsGeoDB = false;

		public cFieldDef()
		{
		}

		public cFieldDef(string sName, ePropertyTypes eType) : this(sName, eType, -1, 0)
		{
		}

		public cFieldDef(string sName, ePropertyTypes eType, int iWidth) : this(sName, eType, iWidth, 0)
		{
		}

		public cFieldDef(string sName, ePropertyTypes eType, int iWidth, int iDecimals)
		{
			Name = sName;
			Type = eType;
			Width = iWidth;
			Decimals = iDecimals;
		}

		/// <summary>
		/// Field-by-field copy. DefaultValue and AvailableEnumValues are assigned by reference, so
		/// both definitions share the same Hashtable and its entries.
		/// </summary>
		public cFieldDef(cFieldDef oFieldDef)
		{
			Name = oFieldDef.Name;
			AliasName = oFieldDef.AliasName;
			Type = oFieldDef.Type;
			Width = oFieldDef.Width;
			Decimals = oFieldDef.Decimals;
			DefaultValue = oFieldDef.DefaultValue;
			AvailableEnumValues = oFieldDef.AvailableEnumValues;
			State = oFieldDef.State;
			IsGeoDB = oFieldDef.IsGeoDB;
		}

		public bool IsArrayType()		{ return IsArrayType(Type); }
		public bool IsGeometricType()	{ return IsGeometricType(Type); }
		public bool IsNormalType()		{ return IsNormalType(Type); }
		/// <summary>
		/// Only scalar Integer and Double count; the IntegerP and DoubleP arrays do not.
		/// </summary>
		public bool IsNumericType()		{ return Type == ePropertyTypes.Integer || Type == ePropertyTypes.Double; }
		/// <summary>
		/// Unlike IsNumericType, this includes the StringP array type.
		/// </summary>
		public bool IsStringType()		{ return Type == ePropertyTypes.String || Type == ePropertyTypes.StringP; }

		public static bool IsArrayType(ePropertyTypes eType)
		{
			return eType == ePropertyTypes.IntegerP || eType == ePropertyTypes.DoubleP ||
				eType == ePropertyTypes.StringP || eType == ePropertyTypes.PropertyP;
		}

		public static bool IsGeometricType(ePropertyTypes eType)
		{
			return eType == ePropertyTypes.Geometry || eType == ePropertyTypes.Extent;
		}

		/// <summary>Single values a table column can hold: integer, double, string, boolean.</summary>
		public static bool IsNormalType(ePropertyTypes eType)
		{
			return eType == ePropertyTypes.Integer || eType == ePropertyTypes.Double ||
				eType == ePropertyTypes.String || eType == ePropertyTypes.Boolean;
		}

		public static ePropertyTypes GetBasicType(object oValue)
		{
			// A Type passed as the value is classified as that type, not as System.Type; null
			// gives Unknown.
			return oValue == null ? ePropertyTypes.Unknown : GetBasicType(oValue is Type ? (Type)oValue : oValue.GetType());
		}

		public static ePropertyTypes GetBasicType(Type oType)
		{
			// The listed integral types, long included, map to Integer.
			if (oType == typeof(int) || oType == typeof(short) || oType == typeof(long) || oType == typeof(byte) ||
				oType == typeof(uint) || oType == typeof(ushort) || oType == typeof(sbyte))
				return ePropertyTypes.Integer;
			if (oType == typeof(double) || oType == typeof(float) || oType == typeof(decimal))
				return ePropertyTypes.Double;
			// char and DateTime are classed as String, so dates are handled as text by the
			// conversions below.
			if (oType == typeof(string) || oType == typeof(char) || oType == typeof(DateTime))
				return ePropertyTypes.String;
			if (oType == typeof(bool))
				return ePropertyTypes.Boolean;
			if (oType == typeof(int[]))
				return ePropertyTypes.IntegerP;
			if (oType == typeof(double[]))
				return ePropertyTypes.DoubleP;
			if (oType == typeof(string[]))
				return ePropertyTypes.StringP;
			if (oType == typeof(cProperty[]))
				return ePropertyTypes.PropertyP;
			if (oType == typeof(cExtent))
				return ePropertyTypes.Extent;
			// Any cParts subclass and a single tPoint3D are both Geometry; GetObjectType maps
			// Geometry back to cParts only.
			if (typeof(cParts).IsAssignableFrom(oType) || oType == typeof(tPoint3D))
				return ePropertyTypes.Geometry;
			return ePropertyTypes.Unknown;
		}

		public static Type GetObjectType(ePropertyTypes eType)
		{
			switch (eType)
			{
				case ePropertyTypes.Integer:	return typeof(int);
				case ePropertyTypes.Double:		return typeof(double);
				case ePropertyTypes.String:		return typeof(string);
				case ePropertyTypes.Boolean:	return typeof(bool);
				case ePropertyTypes.IntegerP:	return typeof(int[]);
				case ePropertyTypes.DoubleP:	return typeof(double[]);
				case ePropertyTypes.StringP:	return typeof(string[]);
				case ePropertyTypes.PropertyP:	return typeof(cProperty[]);
				case ePropertyTypes.Geometry:	return typeof(cParts);
				case ePropertyTypes.Extent:		return typeof(cExtent);
				// Unknown and any other value give object.
				default:						return typeof(object);
			}
		}

		public static cFieldDef ToFieldDef(cProperty oProperty)
		{
			return new cFieldDef(oProperty.Name, oProperty.Type);
		}

		/// <summary>A property of the field with its type's default value.</summary>
		public static cProperty ToPropertyDef(cFieldDef oFieldDef)
		{
			// The property is created empty and then filled. A DefaultValue is converted to the
			// field's type; otherwise cProperty assigns its own default for the type.
			cProperty oProperty = new cProperty(oFieldDef.Name, oFieldDef.Type, null);
			if (oFieldDef.DefaultValue != null)
				oProperty.Value = ToPropertyValue(oFieldDef.Type, oFieldDef.DefaultValue);
			else
				oProperty.AssignDefaultValue();
			return oProperty;
		}

		public static cProperty ToPropertyDef(cFieldDef oFieldDef, object oValue)
		{
			// The value goes through ToPropertyValue, so the text "3.5" for a Double field becomes
			// 3.5 and DBNull becomes null.
			return new cProperty(oFieldDef.Name, oFieldDef.Type, ToPropertyValue(oFieldDef.Type, oValue));
		}

		public static object ToPropertyValue(Type oType, string sValue)
		{
			// The type is first reduced by GetBasicType; a type it doesn't know gives Unknown, and
			// the default branch then returns the string unchanged.
			return ToPropertyValue(GetBasicType(oType), sValue);
		}

		/// <summary>
		/// The value as the type holds it; strings are read with the invariant English culture,
		/// arrays from their items joined by '|'. Null and DBNull give null.
		/// </summary>
		public static object ToPropertyValue(ePropertyTypes eType, object oValue)
		{
			if (oValue == null || oValue is DBNull)
				return null;
			// The culture comes from ClassHelper.EngCultureInfo for every case below rather than
			// from the current thread.
			CultureInfo oCulture = ClassHelper.EngCultureInfo;
			switch (eType)
			{
				// Integer text is parsed as a double first so decimals are accepted.
				// Convert.ToInt32 of a double rounds to the nearest value with ties to even:
				// "12.7" gives 13 and "2.5" gives 2.
				case ePropertyTypes.Integer:	return Convert.ToInt32(oValue is string ? Convert.ToDouble(oValue, oCulture) : oValue, oCulture);
				case ePropertyTypes.Double:		return Convert.ToDouble(oValue, oCulture);
				case ePropertyTypes.String:		return Convert.ToString(oValue, oCulture);
				case ePropertyTypes.Boolean:	return Convert.ToBoolean(oValue, oCulture);
				case ePropertyTypes.IntegerP:
				case ePropertyTypes.DoubleP:
				case ePropertyTypes.StringP:
				{
					// Values that are not strings, for example an int[], are returned as they are,
					// with no element conversion.
					if (!(oValue is string))
						return oValue;
					// An empty string gives an empty array instead of one empty item. "1|2|3"
					// splits into three items.
					string[] pItems = ((string)oValue).Length == 0 ? new string[0] : ((string)oValue).Split('|');
					if (eType == ePropertyTypes.StringP)
						return pItems;
					// The element type is int for IntegerP and double for DoubleP, and each item
					// goes through the scalar case. So "1.5|2" as IntegerP gives {2, 2}.
					Array oArray = Array.CreateInstance(GetObjectType(eType).GetElementType(), pItems.Length);
					for (int i = 0; i < pItems.Length; i++)
						oArray.SetValue(ToPropertyValue(eType == ePropertyTypes.IntegerP ? ePropertyTypes.Integer : ePropertyTypes.Double, pItems[i]), i);
					return oArray;
				}
				// Boolean arrays, PropertyP, Geometry, Extent and Unknown pass through untouched.
				default:						return oValue;
			}
		}

		public static string ToStringValue(object oValue)
		{
			return ToStringValue(oValue, "|");
		}

		/// <summary>The value as text, array items joined by sSeparator; null gives an empty string.</summary>
		public static string ToStringValue(object oValue, string sSeparator)
		{
			if (oValue == null || oValue is DBNull)
				return string.Empty;
			// cProperty[] is not joined and falls to Convert.ToString. Other arrays are joined
			// item by item, recursively, so int[] {1, 2, 3} gives "1|2|3".
			if (oValue is Array && !(oValue is cProperty[]))
			{
				string[] pItems = new string[((Array)oValue).Length];
				for (int i = 0; i < pItems.Length; i++)
					pItems[i] = ToStringValue(((Array)oValue).GetValue(i), sSeparator);
				return string.Join(sSeparator, pItems);
			}
			return Convert.ToString(oValue, ClassHelper.EngCultureInfo);
		}

		public override string ToString()
		{
			// Lists and combo boxes holding cFieldDef objects show the field name.
			return Name;
		}
	}
}

using System;
using System.Collections;
using System.Globalization;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Definición de un campo (atributo) de la tabla alfanumérica de un recordset.
	/// </summary>
	[Serializable]
	public class cFieldDef
	{
		[Flags]
		public enum eFieldStates
		{
			None     = 0x0000,
			Visible  = 0x0001,
			ReadOnly = 0x0002
		}

		public string Name;
		public ePropertyTypes Type;
		public int Width;
		public int Decimals;
		public string AliasName;
		public eFieldStates State = eFieldStates.Visible;
		public object DefaultValue;
		/// <summary>Valores admitidos (valor -> texto mostrado), o null si es libre.</summary>
		public Hashtable AvailableEnumValues;
		/// <summary>El campo procede de la base de datos GeoLk relacionada.</summary>
		public bool IsGeoDB;

		public cFieldDef(string sName, ePropertyTypes eType, int iWidth, int iDecimals)
		{
			Name = sName;
			Type = eType;
			Width = iWidth;
			Decimals = iDecimals;
			AliasName = sName;
		}

		public cFieldDef(string sName, ePropertyTypes eType, int iWidth) : this(sName, eType, iWidth, 0)
		{
		}

		public cFieldDef(string sName, ePropertyTypes eType) : this(sName, eType, 0, 0)
		{
		}

		public cFieldDef(cFieldDef oFieldDef) : this(oFieldDef.Name, oFieldDef.Type, oFieldDef.Width, oFieldDef.Decimals)
		{
			AliasName = oFieldDef.AliasName;
			State = oFieldDef.State;
			DefaultValue = oFieldDef.DefaultValue;
			AvailableEnumValues = oFieldDef.AvailableEnumValues;
			IsGeoDB = oFieldDef.IsGeoDB;
		}

		public override string ToString()
		{
			return Name;
		}

		#region Reglas de tipos
		public bool IsNormalType() { return IsNormalType(Type); }
		public bool IsStringType() { return Type == ePropertyTypes.String; }
		public bool IsArrayType() { return IsArrayType(Type); }
		public bool IsGeometricType() { return IsGeometricType(Type); }

		/// <summary>Tipos escalares que se guardan en una columna de tabla.</summary>
		public static bool IsNormalType(ePropertyTypes eType)
		{
			return eType == ePropertyTypes.Integer || eType == ePropertyTypes.Double ||
				   eType == ePropertyTypes.String || eType == ePropertyTypes.Boolean;
		}

		public static bool IsArrayType(ePropertyTypes eType)
		{
			return eType == ePropertyTypes.IntegerP || eType == ePropertyTypes.DoubleP ||
				   eType == ePropertyTypes.StringP || eType == ePropertyTypes.PropertyP;
		}

		public static bool IsGeometricType(ePropertyTypes eType)
		{
			return eType == ePropertyTypes.Geometry || eType == ePropertyTypes.Extent;
		}

		/// <summary>Tipo .NET de los valores de un tipo de propiedad.</summary>
		public static Type GetObjectType(ePropertyTypes eType)
		{
			switch (eType)
			{
				case ePropertyTypes.Integer:   return typeof(int);
				case ePropertyTypes.Double:    return typeof(double);
				case ePropertyTypes.String:    return typeof(string);
				case ePropertyTypes.Boolean:   return typeof(bool);
				case ePropertyTypes.IntegerP:  return typeof(int[]);
				case ePropertyTypes.DoubleP:   return typeof(double[]);
				case ePropertyTypes.StringP:   return typeof(string[]);
				case ePropertyTypes.PropertyP: return typeof(cProperty[]);
				case ePropertyTypes.Extent:    return typeof(cExtent);
				default:                       return typeof(object);
			}
		}

		/// <summary>Tipo de propiedad para un tipo .NET (enteros y reales de cualquier tamaño).</summary>
		public static ePropertyTypes GetBasicType(Type oType)
		{
			if (oType == null) return ePropertyTypes.Unknown;
			switch (System.Type.GetTypeCode(oType))
			{
				case TypeCode.Byte: case TypeCode.SByte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
					return ePropertyTypes.Integer;
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return ePropertyTypes.Double;
				case TypeCode.Boolean:
					return ePropertyTypes.Boolean;
				case TypeCode.String: case TypeCode.Char: case TypeCode.DateTime:
					return ePropertyTypes.String;
			}
			if (oType == typeof(int[]) || oType == typeof(short[]) || oType == typeof(long[])) return ePropertyTypes.IntegerP;
			if (oType == typeof(double[]) || oType == typeof(float[])) return ePropertyTypes.DoubleP;
			if (oType == typeof(string[])) return ePropertyTypes.StringP;
			if (oType == typeof(cProperty[])) return ePropertyTypes.PropertyP;
			if (oType == typeof(cExtent)) return ePropertyTypes.Extent;
			return ePropertyTypes.Unknown;
		}

		public static ePropertyTypes GetBasicType(object oValue)
		{
			return (oValue == null || oValue is DBNull) ? ePropertyTypes.Unknown : GetBasicType(oValue.GetType());
		}

		/// <summary>
		/// Convierte un valor (p.ej. texto o valor de base de datos) al tipo de la propiedad.
		/// Los arrays se leen de un texto separado por '|'. Null y DBNull dan el valor nulo.
		/// </summary>
		public static object ToPropertyValue(ePropertyTypes eType, object oValue)
		{
			if (oValue == null || oValue is DBNull) return null;
			CultureInfo ci = CultureInfo.InvariantCulture;
			string sValue = oValue as string;
			switch (eType)
			{
				case ePropertyTypes.Integer:
					if (sValue != null) return sValue.Trim().Length == 0 ? 0 : (int) Math.Round(double.Parse(sValue, ci));
					return Convert.ToInt32(oValue, ci);
				case ePropertyTypes.Double:
					if (sValue != null) return sValue.Trim().Length == 0 ? 0.0 : double.Parse(sValue, ci);
					return Convert.ToDouble(oValue, ci);
				case ePropertyTypes.Boolean:
					if (sValue != null)
					{
						sValue = sValue.Trim().ToLower();
						return sValue == "true" || sValue == "1" || sValue == "t" || sValue == "s" || sValue == "y";
					}
					return Convert.ToBoolean(oValue, ci);
				case ePropertyTypes.String:
					return Convert.ToString(oValue, ci);
				case ePropertyTypes.IntegerP:
				case ePropertyTypes.DoubleP:
				case ePropertyTypes.StringP:
					if (sValue == null) return oValue;
					string[] pItems = sValue.Length == 0 ? new string[0] : sValue.Split('|');
					if (eType == ePropertyTypes.StringP) return pItems;
					if (eType == ePropertyTypes.IntegerP)
					{
						int[] pInts = new int[pItems.Length];
						for (int i = 0; i < pItems.Length; i++) pInts[i] = int.Parse(pItems[i].Trim(), ci);
						return pInts;
					}
					double[] pDbls = new double[pItems.Length];
					for (int i = 0; i < pItems.Length; i++) pDbls[i] = double.Parse(pItems[i].Trim(), ci);
					return pDbls;
				default:
					return oValue;
			}
		}

		public static object ToPropertyValue(Type oType, string sValue)
		{
			return ToPropertyValue(GetBasicType(oType), sValue);
		}

		/// <summary>Texto de un valor (arrays con sus elementos unidos por el separador).</summary>
		public static string ToStringValue(object oValue, string sSeparator)
		{
			if (oValue == null || oValue is DBNull) return string.Empty;
			if (oValue is Array && !(oValue is cProperty[]))
			{
				Array pArray = (Array) oValue;
				string[] pItems = new string[pArray.Length];
				for (int i = 0; i < pItems.Length; i++) pItems[i] = ToStringValue(pArray.GetValue(i), sSeparator);
				return string.Join(sSeparator, pItems);
			}
			return Convert.ToString(oValue, CultureInfo.InvariantCulture);
		}

		public static string ToStringValue(object oValue)
		{
			return ToStringValue(oValue, "|");
		}
		#endregion

		#region Conversión con propiedades
		public static cProperty ToPropertyDef(cFieldDef oFieldDef)
		{
			cProperty oProperty = new cProperty(oFieldDef.Name, oFieldDef.Type, null);
			if (oFieldDef.DefaultValue != null)
				oProperty.Value = oFieldDef.DefaultValue;
			else
				oProperty.AssignDefaultValue();
			return oProperty;
		}

		public static cFieldDef ToFieldDef(cProperty oProperty)
		{
			return new cFieldDef(oProperty.Name, oProperty.Type);
		}
		#endregion
	}

	/// <summary>
	/// Estructura de tabla: lista ordenada de cFieldDef. El indexador por nombre (sin distinguir
	/// mayúsculas) devuelve null si el campo no existe; Index(nombre) es la posición en base 1
	/// (0 si no existe) e IndexOf(nombre) en base 0 (-1 si no existe).
	/// </summary>
	[Serializable]
	public class cFieldsDef : ArrayList
	{
		public cFieldsDef()
		{
		}

		public cFieldsDef(cFieldsDef oTableDef)
		{
			if (oTableDef != null)
				foreach (cFieldDef oFieldDef in oTableDef) Add(new cFieldDef(oFieldDef));
		}

		public cFieldsDef(cProperty[] pProperties)
		{
			if (pProperties != null)
				foreach (cProperty oProperty in pProperties) Add(cFieldDef.ToFieldDef(oProperty));
		}

		public new cFieldDef this[int index]
		{
			get { return (cFieldDef) base[index]; }
			set { base[index] = value; }
		}

		public cFieldDef this[string sName]
		{
			get
			{
				int index = IndexOf(sName);
				return index < 0 ? null : this[index];
			}
		}

		public int IndexOf(string sName)
		{
			for (int i = 0, n = Count; i < n; i++)
				if (string.Compare(this[i].Name, sName, true) == 0) return i;
			return -1;
		}

		public int Index(string sName)
		{
			return IndexOf(sName) + 1;
		}

		public cProperty[] ToProperties()
		{
			cProperty[] pProperties = new cProperty[Count];
			for (int i = 0; i < pProperties.Length; i++) pProperties[i] = cFieldDef.ToPropertyDef(this[i]);
			return pProperties;
		}

		public new cFieldDef[] ToArray()
		{
			return (cFieldDef[]) ToArray(typeof(cFieldDef));
		}

		/// <summary>
		/// Dos estructuras son equivalentes si tienen los mismos campos (nombre y tipo); con
		/// bSameOrder además en la misma posición.
		/// </summary>
		public bool Equivalents(cFieldsDef oTableDef, bool bSameOrder)
		{
			if (oTableDef == null || oTableDef.Count != Count) return false;
			for (int i = 0, n = Count; i < n; i++)
			{
				cFieldDef oOther = bSameOrder ? oTableDef[i] : oTableDef[this[i].Name];
				if (oOther == null || string.Compare(oOther.Name, this[i].Name, true) != 0 || oOther.Type != this[i].Type)
					return false;
			}
			return true;
		}

		public bool Equivalents(cFieldsDef oTableDef)
		{
			return Equivalents(oTableDef, true);
		}

		/// <summary>Copia de la primera estructura más los campos de la segunda que le falten.</summary>
		public static cFieldsDef ConcatTableDef(cFieldsDef oTableDef1, cFieldsDef oTableDef2)
		{
			cFieldsDef oResult = new cFieldsDef(oTableDef1);
			if (oTableDef2 != null)
				foreach (cFieldDef oFieldDef in oTableDef2)
					if (oResult[oFieldDef.Name] == null) oResult.Add(new cFieldDef(oFieldDef));
			return oResult;
		}
	}
}

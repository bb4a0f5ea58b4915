using System;
using System.Collections;
using System.Data;

namespace LORVETEC.Graphics.GeomEngine
{
	/// <summary>
	/// Table definition: the list of a table's field definitions, found by position or by name
	/// (names compare without regard to case).
	/// </summary>
	[Serializable]
	public class cFieldsDef : ArrayList
	{
		public cFieldsDef()
		{
		}

		public cFieldsDef(cFieldDef[] pFields)
		{
			foreach (cFieldDef oField in pFields)
				Add(oField);
		}

		/// <summary>A copy: each field definition is copied too.</summary>
		public cFieldsDef(cFieldsDef oFields)
		{
			if (oFields != null)
				foreach (cFieldDef oField in oFields)
					Add(new cFieldDef(oField));
		}

		public cFieldsDef(cProperty[] pProperties)
		{
			if (pProperties != null)
				foreach (cProperty oProperty in pProperties)
					Add(cFieldDef.ToFieldDef(oProperty));
		}

		/// <summary>The columns of a reader: names and types.</summary>
		public cFieldsDef(IDataReader oReader)
		{
			for (int i = 0; i < oReader.FieldCount; i++)
				Add(new cFieldDef(oReader.GetName(i), cFieldDef.GetBasicType(oReader.GetFieldType(i))));
		}

		public new cFieldDef this[int index]
		{
			get { return (cFieldDef)base[index]; }
			set { base[index] = value; }
		}

		/// <summary>The field of that name, or null when the table has none.</summary>
		public cFieldDef this[string sName]
		{
			get
			{
				int index = IndexOf(sName);
				return index < 0 ? null : this[index];
			}
		}

		/// <summary>Zero-based position of the field, or -1.</summary>
		public int IndexOf(string sName)
		{
			for (int i = 0; i < Count; i++)
				if (string.Compare(this[i].Name, sName, true) == 0)
					return i;
			return -1;
		}

		/// <summary>One-based position of the field, or -1 when absent.</summary>
		public int Index(string sName)
		{
			int index = IndexOf(sName);
			return index < 0 ? -1 : index + 1;
		}

		public string[] GetFieldNames()
		{
			string[] pNames = new string[Count];
			for (int i = 0; i < Count; i++)
				pNames[i] = this[i].Name;
			return pNames;
		}

		/// <summary>A property per field, each holding its type's default value.</summary>
		public cProperty[] ToProperties()
		{
			cProperty[] pProperties = new cProperty[Count];
			for (int i = 0; i < Count; i++)
				pProperties[i] = cFieldDef.ToPropertyDef(this[i]);
			return pProperties;
		}

		/// <summary>
		/// The table's properties, each taking the value of the property of the same name in
		/// pValues (case ignored) when there is one (ECF errors handler).
		/// </summary>
		public cProperty[] ToProperties(cProperty[] pValues)
		{
			cProperty[] pProperties = ToProperties();
			for (int i = 0, iIx; pValues != null && i < pProperties.Length; i++)
				if ((iIx = cProperty.IndexOfProperty(pProperties[i].Name, pValues)) != -1)
					pProperties[i].Value = cFieldDef.ToPropertyValue(pProperties[i].Type, pValues[iIx].Value);
			return pProperties;
		}

		/// <summary>
		/// Same field names with the same types; with bSameOrder also at the same positions.
		/// </summary>
		public bool Equivalents(cFieldsDef oOther, bool bSameOrder)
		{
			if (oOther == null || oOther.Count != Count)
				return false;
			for (int i = 0; i < Count; i++)
			{
				cFieldDef oField = bSameOrder ? oOther[i] : oOther[this[i].Name];
				if (oField == null || string.Compare(oField.Name, this[i].Name, true) != 0 || oField.Type != this[i].Type)
					return false;
			}
			return true;
		}

		/// <summary>The fields of the first table, then those of the second it lacks.</summary>
		public static cFieldsDef ConcatTableDef(cFieldsDef oFirst, cFieldsDef oSecond)
		{
			cFieldsDef oResult = new cFieldsDef(oFirst);
			if (oSecond != null)
				foreach (cFieldDef oField in oSecond)
					if (oResult[oField.Name] == null)
						oResult.Add(new cFieldDef(oField));
			return oResult;
		}
	}
}

using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Globalization;
using LORVETEC.Data;

namespace LORVETEC.Graphics.GeomEngine
{

    /// <summary>
    /// Formats single and array attribute values for the property browser. Decimal places come from
    /// the field definition when one can be found.
    /// </summary>
    [Serializable()]
    internal class cPropertyValTypeConverter : ExpandableObjectConverter
    {
        private cProperty m_oProperty;
        private cFieldDef m_oFieldDef;

        public cPropertyValTypeConverter() : base()
        {
            // Loads the resource strings used for messages in this assembly before any conversion
            // runs.
            LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
        }

        /// <summary>
        /// Used only when no field definition was assigned directly. It lets the field definition
        /// be looked up by this property's name.
        /// </summary>
        internal cProperty Property
        {
            set { m_oProperty = value; }
        }

        /// <summary>
        /// An explicitly assigned field definition takes precedence over the lookup through the
        /// editing component.
        /// </summary>
        internal cFieldDef FieldDef
        {
            set { m_oFieldDef = value; }
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(System.Object))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(System.String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        //Called when a field variable is converted to a String
        //for display in the property browser window
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {

            cFieldDef oFieldDef;


            if (destinationType == typeof(string) && value != null)
            {
                // Formatting depends on the runtime type of the value, not on the declared
                // property type.
                ePropertyTypes eType = cFieldDef.GetBasicType(value);
                switch (eType)
                {
                    case ePropertyTypes.Int32:
                        return string.Format("{0:#,##0}", value, culture);

                    case ePropertyTypes.Double:

                        oFieldDef = this.GetFieldDef(context);
                        if (oFieldDef != null && oFieldDef.Decimals > 0)
                        {
                            // Builds an optional-digit pattern capped at the field's decimal
                            // count. For example, 2 decimals gives "{0:#,##0.##}", so 1234.5 shows
                            // as "1,234.5" and 3 shows as "3".
                            string strFormat = "{0:#,##0." + new string('#', oFieldDef.Decimals) + "}";
                            return string.Format(strFormat, value, culture);
                        }
                        // With no field definition, or zero decimals, standard numeric format with
                        // the current culture's default decimal count is used.
                        return string.Format("{0:N}", value, culture);

                    case ePropertyTypes.Int32Array:
                        int[] oInt32Values = (int[])value;
                        string strInt32Values = string.Empty;
                        for (int i = 0, n = oInt32Values.GetLength(0); i < n; i++)
                        {
                            // Every item, including the last, is followed by ";". For example, {1,
                            // 2000} shows as "1;2,000;", and an empty array shows as an empty
                            // string.
                            strInt32Values += string.Format("{0:#,##0};", oInt32Values[i], culture);

                        }
                        return strInt32Values;

                    case ePropertyTypes.DoubleArray:

                        double[] oDoubleValues = (double[])value;
                        oFieldDef = this.GetFieldDef(context);

                        string strDoubleValues = string.Empty;

                        if (oFieldDef != null && oFieldDef.Decimals > 0)
                        {
                            string strFormat = "{0:#,##0." + new string('#', oFieldDef.Decimals) + "};";

                            for (int i = 0, n = oDoubleValues.GetLength(0); i < n; i++)
                            {
                                strDoubleValues += string.Format(strFormat, oDoubleValues[i], culture);

                            }
                        }
                        else
                        {
                            for (int i = 0, n = oDoubleValues.GetLength(0); i < n; i++)
                            {
                                strDoubleValues += string.Format("{0:N};", oDoubleValues[i], culture);
                            }
                        }

                        return strDoubleValues;


                    case ePropertyTypes.StringArray:
                        string[] oStringValues = (string[])value;
                        string strStringValues = string.Empty;
                        for (int i = 0, n = oStringValues.GetLength(0); i < n; i++)
                        {
                            strStringValues += string.Format("{0};", oStringValues[i]);
                        }
                        return strStringValues;

                    // Date values share the plain ToString path with any unrecognised type.
                    case ePropertyTypes.DateTime:

                    default:
                        return value.ToString();
                }
            }
            // Rely on base class
            return base.ConvertTo(context, culture, value, destinationType);
        }

        //Called when a property browser window updates a field variable
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object oValue;

            if (value is string)
            {
                try
                {
                    // Parsing is driven by the declared type of the edited property. A null
                    // context or a null descriptor would fail here, outside the try block.
                    oValue = cFieldDef.ToPropertyValue(context.PropertyDescriptor.PropertyType, (string)value);
                }
                catch (Exception oError)
                {
                    // Parse errors are rethrown as ArgumentException carrying the same message, so
                    // the property grid can report them as invalid input.
                    throw new ArgumentException(oError.Message);
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }

            return oValue;
        }

        /// <summary>
        /// Finds the field definition for decimal formatting. It returns null whenever the owning
        /// component, its recordset, the owner file or the table definition is missing. In that
        /// case the caller falls back to default numeric formatting.
        /// </summary>
        private cFieldDef GetFieldDef(ITypeDescriptorContext context)
        {
            if (m_oFieldDef != null)
            {
                return m_oFieldDef;
            }

            if (context != null && context.Instance != null &&
                this.m_oProperty != null &&
                context.Instance is cElementPropertyTabComponent)
            {

                cElementPropertyTabComponent oOwnerComponent = (cElementPropertyTabComponent)context.Instance;

                if (oOwnerComponent != null &&
                   oOwnerComponent.Recordset != null &&
                   oOwnerComponent.Recordset.OwnerFile != null)
                {

                    cFieldsDef oFieldsDef = oOwnerComponent.Recordset.OwnerFile.GetTableDef();

                    if (oFieldsDef == null)
                    {
                        return null;
                    }

                    // Looks the field up by the property name, so the definition must use exactly
                    // that name.
                    return oFieldsDef[this.m_oProperty.Name];

                }
            }

            return null;
        }

    }



    /// <summary>
    /// Shows an attribute list as one "Name: value" line per attribute, sorted by name. Editing
    /// from text is not supported beyond what the base converter does.
    /// </summary>
    [Serializable()]
    internal class cPropertyArrTypeConverter : ExpandableObjectConverter
    {
        public cPropertyArrTypeConverter() : base()
        {
            LORVETEC.Data.ResourceHelper.InitResourceHelper("LORVETEC.Graphics.GeomEngine");
        }

        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {

            if (destinationType == typeof(System.Object))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {

            if (sourceType == typeof(System.String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        //Called when a field variable is converted to a String
        //for display in the property browser window
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is cProperty[])
            {
                cProperty[] oProperties = (cProperty[])value;
                int i;
                int nProperties = oProperties.GetLength(0);

                if (nProperties == 0)
                    return string.Empty;

                // The list is sorted as a copy, so the caller's array order is left unchanged.
                cProperty[] oList = new cProperty[oProperties.GetLength(0)];
                for (i = 0; i < nProperties; i++)
                {
                    oList[i] = oProperties[i];
                }
                // Uses ordinal-or-culture string comparison through CompareTo, which is case
                // sensitive. A null name would throw here.
                Array.Sort(oList, new _cComparerFdByName());

                string strValue = string.Empty;

                for (i = 0; i < nProperties; i++)
                {
                    // Every line, including the last, ends with a newline.
                    strValue += oList[i].Name + ": " + cFieldDef.ToStringValue(oList[i].Value) + Environment.NewLine;
                }

                return strValue;
            }

            // Rely on base class
            return base.ConvertTo(context, culture, value, destinationType);
        }

        //Called when a property browser window updates a field variable
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            return base.ConvertFrom(context, culture, value);
        }



        private class _cComparerFdByName : System.Collections.IComparer
        {
            public int Compare(object oObject_1, object oObject_2)
            {
                cProperty oProperty_1 = (cProperty)oObject_1;
                cProperty oProperty_2 = (cProperty)oObject_2;

                return oProperty_1.Name.CompareTo(oProperty_2.Name);

            }
        }

    }

    /// <summary>
    /// Shows a 3D point as text and parses it back from three space-separated numbers in x y z
    /// order.
    /// </summary>
    [Serializable()]
    internal class c3DPointTypeConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(tPoint3D))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(System.String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        //Called when a field variable is converted to a String
        //for display in the property browser window
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is tPoint3D)
            {
                tPoint3D oPoint3D = (tPoint3D)value;
                return oPoint3D.ToString();
            }
            // Rely on base class
            return base.ConvertTo(context, culture, value, destinationType);
        }

        //Called when a property browser window updates a field variable
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object oValue;

            if (value is string)
            {
                try
                {
                    // Splitting on single spaces means a double space or a leading or trailing
                    // space produces an empty item. The count check then rejects it, or the number
                    // parse fails.
                    string[] strValues = ((string)value).Split(' ');

                    // Exactly three items are required. For example, "1 2 3" gives x=1, y=2, z=3.
                    if (strValues.GetLength(0) != 3)
                    {
                        throw new Exception(ResourceHelper.GetString("Fields.InvalidParseItems"));
                    }

                    oValue = new tPoint3D
                    {
                        x = System.ClassHelper.ToDouble(strValues[0]),
                        y = System.ClassHelper.ToDouble(strValues[1]),
                        z = System.ClassHelper.ToDouble(strValues[2])
                    };
                }
                catch (Exception oError)
                {
                    throw new ArgumentException(oError.Message);
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }

            return oValue;
        }


    }

    /// <summary>
    /// Shows an extent as text and parses it back from six space-separated numbers, low corner
    /// first.
    /// </summary>
    internal class cExtentTypeConverter : ExpandableObjectConverter
    {
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            return false;
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(cExtent))
            {
                return true;
            }
            return base.CanConvertTo(context, destinationType);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(System.String))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        //Called when a field variable is converted to a String
        //for display in the property browser window
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value is cExtent)
            {
                cExtent oExtent = (cExtent)value;
                return oExtent.ToString();

            }
            // Rely on base class
            return base.ConvertTo(context, culture, value, destinationType);
        }

        //Called when a property browser window updates a field variable
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object oValue;

            if (value is string)
            {
                try
                {
                    string[] strValues = ((string)value).Split(' ');

                    // The order is xLow yLow zLow xHigh yHigh zHigh. For example, "0 0 0 10 20 5"
                    // gives a box 10 by 20 by 5. Low values are not checked against high values.
                    if (strValues.GetLength(0) != 6)
                    {
                        throw new Exception(ResourceHelper.GetString("Fields.InvalidParseItems"));
                    }

                    oValue = new cExtent
                    {
                        xLow = System.ClassHelper.ToDouble(strValues[0]),
                        yLow = System.ClassHelper.ToDouble(strValues[1]),
                        zLow = System.ClassHelper.ToDouble(strValues[2]),
                        xHigh = System.ClassHelper.ToDouble(strValues[3]),
                        yHigh = System.ClassHelper.ToDouble(strValues[4]),
                        zHigh = System.ClassHelper.ToDouble(strValues[5])
                    };
                }
                catch (Exception oError)
                {
                    // Both count errors and number parse errors reach the grid as
                    // ArgumentException with the original message.
                    throw new ArgumentException(oError.Message);
                }
            }
            else
            {
                return base.ConvertFrom(context, culture, value);
            }

            return oValue;
        }


    }
}

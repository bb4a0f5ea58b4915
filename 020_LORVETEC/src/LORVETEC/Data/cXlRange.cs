/*
 * Wraps one Excel Range through late-bound COM calls to read and write its value, set its comment,
 * select it and copy it. Reads go through GetValue, whose raw result GetValueSTR, GetValueINT and
 * GetValueDBL convert. SetComment tries to add a comment, ignoring any failure, then sets the text
 * through a second, short-lived wrapper. cXlWorksheet creates instances through GetRange and
 * disposes each one after a single call. GetComObject exposes the raw COM object so a range can be
 * passed as an argument to another late-bound call, as cXlWorksheet.Paste does.
 */
using System;
using System.Windows.Forms;

namespace LORVETEC.Data 
{
	////////////////////////////////////////////////////////////////////////////////////
	//
	// Excel Range object class
	//
    // http://msdn.microsoft.com/en-us/library/bb251414.aspx
	//
	// Conventions
	// -----------
	// Instead of SetValue function with one argument, add GetValue<type> with 
	// no arguments for each type.
	// Instead of SetPostion functions with two int arguments, make a string version as well.
	//
	////////////////////////////////////////////////////////////////////////////////////
	internal class cXlRange : cComObject
	{
		/// <summary>
		/// Takes an already-fetched Range COM object, such as the one returned by the Range
		/// property in cXlWorksheet.GetRange.
		/// </summary>
		internal cXlRange( object oComObject ) : base( oComObject )
		{
		}

        /// <summary>
        /// The raw object is needed when a range is an argument to another late-bound call, such as
        /// the worksheet Paste.
        /// </summary>
        public object GetComObject { get { return m_oComObject; } }

		//****************************************************************************
		// Selects the range
		//****************************************************************************
		public void Select()
		{
			m_oComType.InvokeMember( "Select", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, null );
		}

        //****************************************************************************
		// Set autofilter
		//****************************************************************************
        public void SetAutoFilter()
        {
            // AutoFilter is invoked with no arguments.
            m_oComType.InvokeMember("AutoFilter",
                System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, null);
        }

        //****************************************************************************
		// Gets the value of the cell
		//****************************************************************************
		public object GetValue()
		{
			// Returns the COM value unconverted; callers that need a typed result use the GetValue
			// variants below.
			return m_oComType.InvokeMember( "Value", 
				System.Reflection.BindingFlags.GetProperty, null, m_oComObject, null );
		}

		//****************************************************************************
		// Gets the cell value as string
		//****************************************************************************
		public string GetValueSTR()
		{
			object oValue = GetValue();

			// An empty cell yields null, so this returns an empty string instead of failing on
			// ToString.
			if( oValue == null )
				return string.Empty;

			return oValue.ToString();
		}

		//****************************************************************************
		// Gets the cell value as integer
		//****************************************************************************
		public int GetValueINT()
		{
			// Conversion of the raw value, including null from an empty cell, is left entirely to
			// ClassHelper.ToInt32.
			return ClassHelper.ToInt32( GetValue() );
		}

		//****************************************************************************
		// Gets the cell value as float
		//****************************************************************************
		public double GetValueDBL()
		{
			return ClassHelper.ToDouble( GetValue() );
		}

		//****************************************************************************
		// Sets the cell value
		//****************************************************************************
		public void SetValue( object value )
		{
			object[] oValue = new object[]{ value };
			m_oComType.InvokeMember( "Value", 
				System.Reflection.BindingFlags.SetProperty, null, m_oComObject, oValue );
		}

        //****************************************************************************
        // Sets the comment
        //****************************************************************************
        public void SetComment(string value)
        {
            // Add comment if not exists
            try
            {
                // Every exception from AddComment is swallowed, so the code goes on to read the
                // Comment property whether or not a new comment was added.
                m_oComType.InvokeMember("AddComment",
                                        System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, null);
            }
            catch
            {
            }

            // The comment gets its own wrapper, which is disposed once its text has been set.
            cComObject oComment = new cComObject(m_oComType.InvokeMember("Comment",
                                                                  System.Reflection.BindingFlags.GetProperty, null, m_oComObject, null));

            object[] oValue = new object[] { value };
            // Text is invoked as a method with the new string as its only argument.
            oComment.InvokeMember("Text",
                System.Reflection.BindingFlags.InvokeMethod, oValue);

            oComment.Dispose();
        }

        //****************************************************************************
        // Copies the range.
        //****************************************************************************
        public void Copy()
        {
            // Missing.Value leaves out the optional destination argument of Copy.
            object[] oValue = new object[] { System.Reflection.Missing.Value };

            m_oComType.InvokeMember("Copy",
                System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, oValue);
        }
	}
}

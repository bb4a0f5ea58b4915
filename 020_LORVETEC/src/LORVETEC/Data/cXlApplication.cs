/*
 * Wraps a running Excel application through late-bound COM calls: each property or method hands a
 * member name and an argument array to InvokeMember on the object held by the base class.
 * GetWorkbooks hands out a cXlWorkbooks wrapper, which leads on to workbooks, sheets and ranges.
 * Quit ends Excel and then disposes this wrapper, so it must be the last call made on an instance.
 */
using System;

// Helper class to avoid importing Excel interop

namespace LORVETEC.Data 
{
	//****************************************************************************
	// 
	// Application class for Excel
	//
	// Create the application and interact with Excel and VBA
	// using late binding
	//
	// Interacting with Excel is done by invoking properties and methods - 
	// either getting or setting the value. 
	//
	// http://msdn2.microsoft.com/en-us/library/ms247123.aspx
    // http://msdn.microsoft.com/en-us/library/bb251413.aspx
	//****************************************************************************
	internal class cXlApplication : cComObject
	{
		/// <summary>
		/// Every member below calls through m_oComType and m_oComObject from the base class, which
		/// is given the Excel.Application class name here.
		/// </summary>
		public cXlApplication() : base( "Excel.Application" )
		{
		}

        //	***********************************************************************
		// Quits the application.
        //	***********************************************************************
        public void Quit()
        {
			m_oComType.InvokeMember( "Quit", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, null );

             // Dispose runs after Quit, so nothing may be used on this instance afterwards; if the
             // Quit call throws, Dispose is not reached.
             Dispose();
        }

		public bool Visible
		{
			get
			{
				// Convert.ToBoolean turns a null result into false rather than throwing.
				return Convert.ToBoolean( m_oComType.InvokeMember( "Visible", 
					System.Reflection.BindingFlags.GetProperty, null, m_oComObject, null ) );
			}
			set
			{
				// SetProperty takes the new value as the single element of the argument array.
				object[] oVal = new object[]{ value };
				m_oComType.InvokeMember( "Visible", 
					System.Reflection.BindingFlags.SetProperty, null, m_oComObject, oVal );
			}
		}

		public bool DisplayAlerts
		{
			get
			{
				return Convert.ToBoolean( m_oComType.InvokeMember( "DisplayAlerts", 
					System.Reflection.BindingFlags.GetProperty, null, m_oComObject, null ) );
			}
			set
			{
				object[] oVal = new object[]{ value };
				m_oComType.InvokeMember( "DisplayAlerts", 
					System.Reflection.BindingFlags.SetProperty, null, m_oComObject, oVal);
			}
		}

		public bool ScreenUpdating
		{
			get
			{
				return Convert.ToBoolean( m_oComType.InvokeMember( "ScreenUpdating", 
					System.Reflection.BindingFlags.GetProperty, null, m_oComObject, null ) );
			}
			set
			{
				object[] oVal = new object[]{ value };
				m_oComType.InvokeMember( "ScreenUpdating", 
					System.Reflection.BindingFlags.SetProperty, null, m_oComObject, oVal);
			}
		}

		public cXlWorkbooks GetWorkbooks() 
		{
			// Each call builds a new wrapper around the Workbooks collection, so repeated calls
			// give separate instances over the same collection.
			return new cXlWorkbooks( m_oComType.InvokeMember( "Workbooks", 
				System.Reflection.BindingFlags.GetProperty, null, m_oComObject, null ) );
		}

		public string Version 
		{
			get
			{
				// Convert.ToString turns a null result into an empty string.
				return Convert.ToString( m_oComType.InvokeMember( "Version", 
					System.Reflection.BindingFlags.GetProperty, null, m_oComObject, null ) );
			}
		}
	}
}

/*
 * Wraps Excel's Workbooks collection, obtained from cXlApplication.GetWorkbooks, and wraps each
 * workbook object Excel returns in a new cXlWorkbook. A workbook comes from Add, either blank or
 * built from a template file name, or from Open with an existing file name. Close is sent to the
 * collection as a whole.
 */
namespace LORVETEC.Data 
{
	//****************************************************************************
	//
	// Excel Workbooks collection object class
	//
	//****************************************************************************
	internal class cXlWorkbooks : cComObject
	{
		/// <summary>
		/// Wraps the collection object returned by the application's Workbooks property.
		/// </summary>
		internal cXlWorkbooks( object oComObject ) : base( oComObject )
		{
		}

		//****************************************************************************
		// Adds a new workbook to the application.
		//****************************************************************************
		public cXlWorkbook Add()
		{
			// With no argument array, Add creates a blank workbook.
			return new cXlWorkbook( m_oComType.InvokeMember( "Add", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, null ) );
		}

		//****************************************************************************
		// Adds a new workbook from the template whose name is 
		// specified in the first parameter.
		//****************************************************************************
		public cXlWorkbook Add( string sXltFileName )
		{
			// The template name is the only argument passed to Add.
			object[] oXltFile = new object[]{ sXltFileName };

			return new cXlWorkbook( m_oComType.InvokeMember( "Add", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, oXltFile ) );
		}

		//****************************************************************************
		// Opens the specified xls file.
		//****************************************************************************
		public cXlWorkbook Open( string sXlsFileName )
		{
			// The file name is the only argument; whatever object the call returns is wrapped as a
			// new cXlWorkbook.
			object[] oXlsFile = new object[]{ sXlsFileName };

			return new cXlWorkbook( m_oComType.InvokeMember( "Open", 
				System.Reflection.BindingFlags.GetProperty, null, m_oComObject, oXlsFile ) );
		}

		//****************************************************************************
		// Closes the workbooks.
		//****************************************************************************
 		public void Close()
		{
			m_oComType.InvokeMember( "Close", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, null );
		}
	}
}

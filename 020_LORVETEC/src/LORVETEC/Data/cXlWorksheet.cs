/*
 * Wraps one Excel worksheet and offers cell-level reads, writes and comments by row and column or
 * by A1 address. Each such helper gets a cXlRange from GetRange, makes one call on it and disposes
 * it before returning, so no range wrapper outlives the call. Row and column positions are first
 * turned into an A1 string by GetRange(int, int), which then calls GetRange(string), the only
 * method that calls Excel's Range property. Copy and Paste pass the raw COM objects of other
 * wrappers as arguments.
 */
using System;
using System.Data;

namespace LORVETEC.Data 
{
	//****************************************************************************
	//
	// Excel Worksheet object class
	//
	//****************************************************************************
	internal class cXlWorksheet : cComObject
	{
		/// <summary>
		/// Wraps a worksheet COM object supplied by the caller.
		/// </summary>
		internal cXlWorksheet( object oComObject ) : base( oComObject )
		{
		}

		public object GetValue( int iRow, int iCol ) 
		{
			// The range wrapper lives only for this one read; the value is taken before Dispose.
			cXlRange oRange = GetRange( iRow, iCol );
			object oValue = oRange.GetValue();
			oRange.Dispose();
			return oValue;
		}

		public object GetValue( string sRange )
		{
			cXlRange oRange = GetRange( sRange );
			object oValue = oRange.GetValue();
			oRange.Dispose();
			return oValue;
		}

		public string GetValueSTR( int iRow, int iCol ) 
		{
			cXlRange oRange = GetRange( iRow, iCol );
			string oValue = oRange.GetValueSTR();
			oRange.Dispose();
			return oValue;
		}

		public string GetValueSTR( string sRange )
		{
			cXlRange oRange = GetRange( sRange );
			string oValue = oRange.GetValueSTR();
			oRange.Dispose();
			return oValue;
		}

		public int GetValueINT( int iRow, int iCol ) 
		{
			cXlRange oRange = GetRange( iRow, iCol );
			int iValue = oRange.GetValueINT();
			oRange.Dispose();
			return iValue;
		}

		public int GetValueINT( string sRange )
		{
			cXlRange oRange = GetRange( sRange );
			int iValue = oRange.GetValueINT();
			oRange.Dispose();
			return iValue;
		}

		public double GetValueDBL( int iRow, int iCol ) 
		{
			cXlRange oRange = GetRange( iRow, iCol );
			double dValue = oRange.GetValueDBL();
			oRange.Dispose();
			return dValue;
		}

		public double GetValueDBL( string sRange )
		{
			cXlRange oRange = GetRange( sRange );
			double dValue = oRange.GetValueDBL();
			oRange.Dispose();
			return dValue;
		}

		/// <summary>
		/// Writes follow the same create, call and dispose steps as the reads above.
		/// </summary>
		public void SetValue( int iRow, int iCol, object value ) 
		{
			cXlRange oRange = GetRange( iRow, iCol );
			oRange.SetValue( value );
			oRange.Dispose();
		}

		public void SetValue( string sRange, object value )
		{
			cXlRange oRange = GetRange( sRange );
			oRange.SetValue( value );
			oRange.Dispose();
		}

        /// <summary>
        /// Delegates to cXlRange.SetComment, which swallows any AddComment failure before setting
        /// the text.
        /// </summary>
        public void SetComment(int iRow, int iCol, string value)
        {
            cXlRange oRange = GetRange(iRow, iCol);
            oRange.SetComment( value );
            oRange.Dispose();
        }

        public void SetComment(string sRange, string value)
        {
            cXlRange oRange = GetRange(sRange);
            oRange.SetComment( value );
            oRange.Dispose();
        }

		//****************************************************************************
		// Cell range class where the range is defined 
		// by a position using x and y coordinates (row col)
		// Returns cXlRange instance
		//****************************************************************************
		public cXlRange GetRange( int iRow, int iCol )
		{
            // Builds the A1 address: columns 1 to 26 map straight to one letter, and larger
            // columns get two letters from the loop below.
            string sPosition = null;

            // Column 27 is AA, the first column that needs two letters.
            if (iCol >= 27)
            {
                // The loop counts iColDiff down from 20 and stops at the first start column iCol2
                // = 27 + 26 * iColDiff that iCol reaches; iCol / iCol2 plus iColDiff picks the
                // first letter and iCol % iCol2 the second.
                int iColDiff = 20;
                int iCol2 = 0;

                while (iColDiff >= 0)
                {
                    iCol2 = 27 + (iColDiff * 26);

                    if (iCol >= iCol2)
                    {
                        // Example: iCol 53 stops at iColDiff 1 with iCol2 53, giving 53 / 53 + 65
                        // = 'B' and 53 % 53 + 65 = 'A', so row 4 becomes BA4; iCol 28 stops at
                        // iCol2 27 and gives AB.
                        sPosition = string.Format("{0}{1}{2}", 
                                                Convert.ToChar((iCol / (iCol2)) + (64 + iColDiff)),
                                                Convert.ToChar((iCol % (iCol2)) + 65), 
                                                iRow);
                        break;
                    }

                    iColDiff--;
                }
            }
            else
            {
                // Adding 64 maps column 1 to 'A' and column 26 to 'Z', so column 3, row 7 gives
                // C7.
                sPosition = String.Format("{0}{1}", Convert.ToChar(iCol + 64), iRow);
            }

			return GetRange( sPosition );
		}

		//****************************************************************************
		// Cell range class where the range is defined 
		// by a position using A1 style string
		// Returns cXlRange instance
		//****************************************************************************
		public cXlRange GetRange( string sRange )
		{
			// Missing.Value leaves out the optional second cell argument of Range, so sRange alone
			// defines the range.
			object[] oRange = new object[]{ sRange, System.Reflection.Missing.Value };
			return new cXlRange( m_oComType.InvokeMember( "Range", 
				System.Reflection.BindingFlags.GetProperty, null, m_oComObject, oRange ));
		}

		//****************************************************************************
		// Copies this worksheet after the indicated worksheet.
		//****************************************************************************
		public void Copy( cXlWorksheet oAfterWorksheet )
		{
			// Missing.Value leaves out the Before argument, so the copy goes after
			// oAfterWorksheet, whose raw COM object is passed directly.
			object[] oDest = new object[]{ System.Reflection.Missing.Value, oAfterWorksheet.m_oComObject };
			m_oComType.InvokeMember( "Copy", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, oDest );
		}

		//****************************************************************************
		// Sets the name of the worksheet.
		//****************************************************************************
		public void SetName( string sName )
		{
			// The new name is passed as the single value of the Name property.
			object[] oName = new object[]{ sName };
			m_oComType.InvokeMember( "Name", 
				System.Reflection.BindingFlags.SetProperty, null, m_oComObject, oName );
		}

		//****************************************************************************
		// Deletes the worksheet. 
		//****************************************************************************
		public void Delete()
		{
			m_oComType.InvokeMember( "Delete", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, null );
		}

		//****************************************************************************
		// Paste a range into this worksheet.
		//****************************************************************************
		public void Paste( cXlRange oRange )
		{
			// The range's raw COM object is the destination, so the data that was copied, for
			// example by cXlRange.Copy, is pasted at that range.
			object[] oDest = new object[]{ oRange.GetComObject };
			m_oComType.InvokeMember( "Paste", 
				System.Reflection.BindingFlags.InvokeMethod, null, m_oComObject, oDest );
		}
	}
}

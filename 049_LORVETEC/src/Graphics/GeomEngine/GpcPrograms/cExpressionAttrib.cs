/*
 * An attribute module that evaluates an expression against each source element and packs the
 * result into a fixed-width byte block. GetData resolves the expression as text or as a number,
 * converts it to the selected buffer type and copies it into exactly DataSize bytes. During
 * numeric evaluation, a function whose name matches the BufferSizeTag resource returns the
 * TotalSize given by StartProcessing.
 */
using System;
using System.Text;
using LORVETEC.Utils;
using LORVETEC.Data;
using LORVETEC.Graphics.GeomEngine;

namespace LORVETEC.Graphics.GeomEngine.GpcPrograms
{
	internal class cExpressionAttrib : cGPCUserAttribsComposer.IGPCUserAttrib
	{
		internal enum eBufferType { Byte, Short, Integer, Long, Float, Double, String };
		/// <summary>
		/// Read from the string resources when this type is first used, and compared
		/// case-insensitively in OnExpressionResolve.
		/// </summary>
		internal static String BUFFER_SIZE_TAG = ResourceHelper.GetString( "BufferSizeTag" );

		private String m_expression = "";
		private eBufferType m_bufferType = eBufferType.Short;

		public cExpressionAttrib()
		{
			// Matches the default Short type (2 bytes). Setting BufferType does not change
			// DataSize; the output is always cut or zero-padded to DataSize.
			DataSize = 2;
		}

		public String Expression
		{
			get { return m_expression; }
			set { m_expression = value; }
		}

		public eBufferType BufferType
		{
			get { return m_bufferType; }
			set { m_bufferType = value; }
		}

		public override String TypeName
		{
			// This text is also the key under which the composer registers and creates this
			// module.
			get { return "Expresión"; }
		}

		public override Type EditorType
		{
			get { return typeof(cExpressionAttribEditor); }
		}

		public override bool GetData( cElement oOriginalElement, out byte[] pData )
		{
			bool bRes = false;
			byte[] tmpBuff = null;

			pData = new byte[DataSize];
			if( BufferType == eBufferType.String )
			{
				String result;
				result = cGisFile.ResolveExpr( Expression, oOriginalElement );
				// Under ASCII encoding, non-ASCII characters become '?'. The text is then cut or
				// padded to DataSize like the numeric cases.
				tmpBuff = Encoding.ASCII.GetBytes( result );
			}
			else
			{
				double result;
				result = cGisFile.ResolveExprAsDouble( Expression, oOriginalElement, new tPoint3D.ApplyFunctionEventHandler(OnExpressionResolve) );
				// Convert.ToByte, ToInt16, ToInt32 and ToInt64 round the double to the nearest
				// integer, with ties going to even, so 2.5 becomes 2. They throw OverflowException
				// when out of range, such as 40000 for Short, and that exception reaches the
				// composer.
				if( BufferType == eBufferType.Byte )
				{
					Byte value = Convert.ToByte( result );
					tmpBuff = BufferUtils.StructToByteArray( value, value.GetType() );
				}
				else if( BufferType == eBufferType.Short )
				{
					Int16 value = Convert.ToInt16( result );
					tmpBuff = BufferUtils.StructToByteArray( value, value.GetType() );
				}
				else if( BufferType == eBufferType.Integer )
				{
					Int32 value = Convert.ToInt32( result );
					tmpBuff = BufferUtils.StructToByteArray( value, value.GetType() );
				}
				else if( BufferType == eBufferType.Long )
				{
					Int64 value = Convert.ToInt64( result );
					tmpBuff = BufferUtils.StructToByteArray( value, value.GetType() );
				}
				else if( BufferType == eBufferType.Float )
				{
					float value = (float)Convert.ToDouble( result );
					tmpBuff = BufferUtils.StructToByteArray( value, value.GetType() );
				}
				else if( BufferType == eBufferType.Double )
				{
					double value = Convert.ToDouble( result );
					tmpBuff = BufferUtils.StructToByteArray( value, value.GetType() );
				}
			}

			if( pData != null )
			{
				// Copies the first DataSize bytes of tmpBuff. For example, an Integer (4 bytes)
				// with DataSize 2 keeps only its first two bytes, and a 1-byte value with DataSize
				// 2 gets one trailing zero.
				for( int i = 0; i < pData.Length; i++ )
				{
					if( i < tmpBuff.Length )
					{
						pData[i] = tmpBuff[i];
					}
					else
					{
						pData[i] = 0;
					}
				}
				bRes = true;
			}
			return bRes;
		}

		private object OnExpressionResolve( String sFunctionName, Object[] pParams )
		{
			int retValue = 0;
			// Any other function name resolves to 0.
			if( sFunctionName.ToLower() == cExpressionAttrib.BUFFER_SIZE_TAG.ToLower() )
			{
				retValue = this.TotalSize;
			}
			return retValue;
		}
	}
}

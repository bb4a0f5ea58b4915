/*
 * Declares the exception type that XmlSerializer's deserialization throws, exposing the three
 * standard Exception constructor shapes for message and inner exception.
 */
using System;

namespace System.Xml
{
	/// <summary>
	/// Summary description for SerializationException.
	/// </summary>
	internal class SerializationException : Exception
	{
		public SerializationException() 
       {
		}
    
		public SerializationException(string message) : base(message) 
       {
		}
    
		public SerializationException(string message, Exception innerException) : base(message, innerException) 
       {
		}

	}
}

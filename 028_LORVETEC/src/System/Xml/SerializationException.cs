using System;

namespace System.Xml
{
	/// <summary>
	/// Represents an error which occured while serializing or deserializing a class.
	/// </summary>
	internal class SerializationException : System.Exception
	{
		/// <summary>
		/// Initializes a new instance of the SerializationException.
		/// </summary>
		public SerializationException() : base()
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the SerializationException.
		/// </summary>
		/// <param name="message">
		/// The message providing the exception context.
		/// </param>
		public SerializationException(string message) : base(message)
		{
		}
		
		/// <summary>
		/// Initializes a new instance of the SerializationException.
		/// </summary>
		/// <param name="message">
		/// The message describing the exception.
		/// </param>
		/// <param name="innerException">
		/// The inner exception.
		/// </param>
		public SerializationException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}

/*
 * Declares three marker attributes, one for classes and two for properties, and a
 * SerializationException with the three usual Exception constructors. The attributes carry no
 * data, so only their presence on a class or property can be read.
 */
using System;
using System.Xml;

namespace System.Xml
{
  [AttributeUsage(AttributeTargets.Class)]
  sealed internal class ExplicitPropertySerializationAttribute : Attribute
  {
    public ExplicitPropertySerializationAttribute() : base() {}
  }
  [AttributeUsage(AttributeTargets.Property)]
  sealed internal class SerializablePropertyAttribute : Attribute
  {
    public SerializablePropertyAttribute() : base() {}
  }
  [AttributeUsage(AttributeTargets.Property)]
  sealed internal class NonSerializablePropertyAttribute : Attribute
  {
    public NonSerializablePropertyAttribute() : base() {}
  }


  /// <summary>
  /// Only forwards its message and inner exception to Exception.
  /// </summary>
  class SerializationException : Exception
  {
    public SerializationException() : base () {}

    public SerializationException(string message) : base(message) {}
    
    public SerializationException (string message, Exception innerException) : base(message, innerException) {}
  }
}

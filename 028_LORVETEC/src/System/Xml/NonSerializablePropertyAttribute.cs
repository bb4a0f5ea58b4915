using System;
using System.Xml.Serialization;

namespace System.Xml
{
	/// <summary>
	/// Represents an attribute which specifies that the labeled property should not be serialized.
	/// </summary>
	/// <remarks>
	/// Even when using an explicit serialization policy, classes to be serialized can
	/// have their properties marked as non-serializble to tell the XmlSerializableBase
	/// base class that the specified property should not be considered a serialzable 
	/// property.  Although marking a property with this attribute is not necessary 
	/// when using an explicit serialization policy because all other properties are 
	/// ignored, it can provide extra documentation on the class as to not what is being
	/// serialized.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class NonSerializablePropertyAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the NonSerializablePropertyAttribute.
		/// </summary>
		public NonSerializablePropertyAttribute()
		{
		}
	}
}

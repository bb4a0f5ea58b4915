using System;

namespace System.Xml
{
	/// <summary>
	/// Represents an attribute which specifies that the labeled property should be serialized.
	/// </summary>
	/// <remarks>
	/// Even when using an include only serialization policy, you must still mark
	/// the properties which need to be serialized with this attribute.  This tells
	/// the XmlSerializableBase base class that the object should be serialized,
	/// which means that it must save not only the return value from the getter,
	/// but also use the setter to restore its value.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Property)]
	internal sealed class SerializablePropertyAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of SerializablePropertyAttribute.
		/// </summary>
		public SerializablePropertyAttribute()
		{
		}
	}
}

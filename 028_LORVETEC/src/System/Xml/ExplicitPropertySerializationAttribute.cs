using System;

namespace System.Xml
{
	/// <summary>
	/// Represents an attribute which specifies a serialization filter policy.
	/// </summary>
	/// <remarks>
	/// Classes to be serialized can have this attribute specified in order to tell the
	/// XmlSerializableBase base class that it should only serialize properties which
	/// are explicitly marked as serializable, and ignore all others.  This is the 
	/// recommended policy to avoid serialization errors which occur when properties 
	/// are added or changed at a later date within the target class.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Class)]
	internal sealed class ExplicitPropertySerializationAttribute : System.Attribute
	{
		/// <summary>
		/// Initializes a new instance of the ExplicitPropertySerializationAttribute.
		/// </summary>
		public ExplicitPropertySerializationAttribute()
		{
		}
	}
}

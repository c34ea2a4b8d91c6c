/*
 * Declares the properties every implementing item exposes: creation date, settable file name,
 * deserialization source, name and unique ID.
 */
using System;
using System.Xml.Serialization;

namespace TubeStorage.Persistence
{
	public interface IDirectoryItem
	{
		DateTime CreationDate { get; }
		string FileNameWithoutExt { get; set; }

		[XmlIgnore]
		string DeserializedFrom { get; set; }

		string Name { get; }
		string UniqueID { get; }
	}
}

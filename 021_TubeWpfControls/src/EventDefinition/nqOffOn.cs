using System;
using TubeStorage.Binary;
using System.IO;

namespace TubeWpfControls.EventDefinition
{
	/// <summary>
	/// Start and end of a collared section of tube. Independent of any units.
	/// </summary>
	public class nqOffOn:IBinaryAccess
	{
		#region Public Fields
		public double Off;
		public double On;
		#endregion Public Fields

		#region Public Methods
		int IBinaryAccess.BinaryRead( IBinaryTypeIO io, BinaryReader reader, short aObjectVersion )
		{
			// Off is read before On to match the write order in BinaryWrite; changing the order
			// corrupts loaded ranges.
			Off = reader.ReadDouble();
			On = reader.ReadDouble();

			return _storageSize;
		}

		int IBinaryAccess.BinaryWrite( IBinaryTypeIO io, BinaryWriter writer )
		{
			writer.Write( Off );
			writer.Write( On );

			return _storageSize;
		}
		#endregion Public Methods
		#region Private Fields

		/// <summary>
		/// Two doubles at 8 bytes each give 16; update this if fields are added.
		/// </summary>
		private int _storageSize = 16;

		/// <summary>
		/// Must must be incremented when new fields are added
		/// </summary>
		private short _version;
		#endregion Private Fields

		#region Public Properties

		short IBinaryBase.Version
		{
			get { return _version; }
			// Assigned versions are discarded; Version always reports the field's value.
			set { }
		}

		bool IBinaryBase.IsFixedSize
		{
			// Every record has the same length, so readers can rely on StorageSize.
			get { return true; }
		}

		int IBinaryBase.StorageSize
		{
			get { return _storageSize; }
		}
		#endregion Public Properties
	}
}

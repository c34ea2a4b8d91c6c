/*
 * Holds one Start/Stop pair of doubles, serialized either through its data-contract members or
 * through the binary storage interfaces as two consecutive 8-byte values. BinaryRead and
 * BinaryWrite both report the fixed 16-byte size, so Start and Stop must be read in the same order
 * they are written.
 */
using System;
using System.Runtime.Serialization;
using TubeStorage.Binary;

namespace TubeWpfControls.EventDefinition
{
  [Serializable]
  [DataContract]
  public class nqLaneDisabledStartStop
    :
    TubeStorage.Binary.IBinaryAccess,
    TubeStorage.Binary.IBinaryBase
  {
    [DataMember]
    public double Start;
    [DataMember]
    public double Stop;
    #region IBinaryBase INTERFACE
    private short _version;
    private int _storageSize = 16; // Double has 8 bytes so 2 x 8 = 16
    int IBinaryAccess.BinaryRead(IBinaryTypeIO io, System.IO.BinaryReader reader, short aObjectVersion)
    {
      Start = reader.ReadDouble();
      Stop = reader.ReadDouble();

      return _storageSize;
    }
    int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, System.IO.BinaryWriter writer)
    {
      writer.Write(Start);
      writer.Write(Stop);

      return _storageSize;
    }

    /// <summary>
    /// Version always reads as 0, the default of _version, because the setter discards every value
    /// and nothing else assigns the field.
    /// </summary>
    short TubeStorage.Binary.IBinaryBase.Version { get { return _version; } set { } }
    bool TubeStorage.Binary.IBinaryBase.IsFixedSize { get { return true; } }
    int TubeStorage.Binary.IBinaryBase.StorageSize { get { return _storageSize; } }
    #endregion

  }
}

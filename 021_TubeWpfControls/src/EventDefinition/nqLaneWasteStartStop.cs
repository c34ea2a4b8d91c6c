/*
 * Holds a start and a stop position as two doubles and copies them to and from a binary stream
 * through IBinaryAccess as a fixed-size record. BinaryRead and BinaryWrite use the same order,
 * Start then Stop, so a written record reads back field for field.
 */
using System;
using TubeStorage.Binary;
using System.IO;

namespace TubeWpfControls.EventDefinition
{
    /// <summary>
    /// Like nqOffOn but with double fields Start and Stop instead of Off and On.
    /// </summary>
    public class nqLaneWasteStartStop : IBinaryAccess
    {
        #region Public Fields
        public double Start;
        public double Stop;
        #endregion Public Fields

        #region Public Methods
        /// <summary>
        /// Reads exactly two doubles and ignores io and aObjectVersion, so every stored version is
        /// read with the same layout.
        /// </summary>
        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            Start = reader.ReadDouble();
            Stop = reader.ReadDouble();

            return _storageSize;
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            writer.Write(Start);
            writer.Write(Stop);

            return _storageSize;
        }
        #endregion Public Methods
        #region Private Fields

        /// <summary>
        /// Two doubles at 8 bytes each give 16; both stream methods and StorageSize report this
        /// count.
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
            // Assignments are dropped, and nothing shown sets _version, so Version stays 0.
            set { }
        }

        bool IBinaryBase.IsFixedSize
        {
            get { return true; }
        }

        int IBinaryBase.StorageSize
        {
            get { return _storageSize; }
        }

        #endregion Public Properties


    }
}

/*
 * Defines bookmarks placed at a repeat number and how they are stored in binary. The base record
 * holds repeat number, creation time and format version. Camera error and machine start bookmarks
 * append their own extension block after it. Every block starts with its byte size and a version
 * int, and each BinaryRead skips whatever is left of a block it did not fully read, so readers
 * stay aligned when a block grows. Subclass read and write call the base first. The bookmark type
 * itself is never written; it comes from the constructor.
 */
using System;
using System.IO;
using System.Text;
using TubeContracts.Enums.Extensions;
using TubeContracts.Hardware;

namespace TubeSystem.Objects.Bookmarks
{
    /// <summary>
    /// Default custommizable bookmark 
    /// </summary>
    public class BookmarkCustom : ICustomizableBookmark
    {
        /// <summary>
        /// Byte size of the base block as BinaryWrite writes it: 4 (size) + 4 (Version) + 4
        /// (RepeatNumber) + 8 (CreationDate as Int64) = 20.
        /// </summary>
        private const int Version0_1Size = 20;

        #region Constructors

        /// <summary>
        /// Constructs a new bookmark
        /// </summary>
        /// <param name="type">Bookmark type</param>
        /// <param name="repeatNumber">Repeat number</param>
        public BookmarkCustom(CustomizableBookmarkType type, int repeatNumber)
        {
            Type = type;
            RepeatNumber = repeatNumber;
            // Local time; ToBinary in BinaryWrite keeps the DateTimeKind, so FromBinary in
            // BinaryRead restores it as local time.
            CreationDate = DateTime.Now;
            // New bookmarks are written as version 1; BookmarkMachineStart reads its extension
            // block only when the stored Version is above 0.
            Version = 1;
        }

        #endregion

        #region Properties

        public int RepeatNumber { get; private set; }
        
        public CustomizableBookmarkType Type { get; private set; }
        
        public DateTime CreationDate { get; protected set; }

        protected int Version { get; set; }

        #endregion

        #region Methods

        public override string ToString()
        {
            return string.Format("{0} at Repeat {1} at {2} ({3})",
                                 Type.GetDescription(),
                                 RepeatNumber,
                                 CreationDate.ToShortTimeString(),
                                 CreationDate.ToShortDateString());
        }

        public virtual void BinaryRead(BinaryReader reader)
        {
            // Taken before the size field, so readIn below includes the size field itself, just as
            // the written size value does.
            long startPos = reader.BaseStream.Position;
            int sizeInStream = reader.ReadInt32();
            Version = reader.ReadInt32();
            RepeatNumber = reader.ReadInt32();
            CreationDate = DateTime.FromBinary(reader.ReadInt64());

            // Prevent out of sync if version has changed
            int readIn = (int) (reader.BaseStream.Position - startPos);
            // If the stored block is larger than what this reader knows, the rest is skipped. For
            // example, 28 bytes stored and 20 read skips 8. A stored size equal to or below what
            // was read leaves the position unchanged.
            if (readIn < sizeInStream)
                reader.BaseStream.Seek(sizeInStream - readIn, SeekOrigin.Current);
        }

        public virtual void BinaryWrite(BinaryWriter writer)
        {
            // Always writes the fixed size 20. The fields must stay in the order BinaryRead reads
            // them.
            writer.Write(Version0_1Size);
            writer.Write(Version);
            writer.Write(RepeatNumber);
            writer.Write(CreationDate.ToBinary());
        }

        #endregion

    }

    public class BookmarkCameraError : BookmarkCustom
    {
        /// <summary>
        /// Extension size without the message text: size 4 + version int 4 + error type 4 + Start 8
        /// + Stop 8 + speed 8 + RepeatHeight_mm 8 + message length 4 = 48. BinaryWrite adds the
        /// UTF-8 byte count of the message.
        /// </summary>
        private const int Version0Size = 4 + (4 + 8 + 8 + 8 + 8) + 4 + 4;

        #region Constructors

        /// <summary>
        /// Constructs a new camera error (sub)type bookmark
        /// </summary>
        /// <param name="repeatNumber">Repeat number</param>
        public BookmarkCameraError(int repeatNumber)
            : base(CustomizableBookmarkType.CameraError, repeatNumber)
        {
        }

        #endregion

        #region Properties

        public EmergencyError ErrorData { get; set; }

        /// <summary>
        /// Repeat height in millimetres, used to express ErrorData.LostMeters as repeats in
        /// ToString.
        /// </summary>
        public double RepeatHeight_mm { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// ErrorData must be set before this is called. Example: LostMeters 2.5 and RepeatHeight_mm
        /// 500 give 1000*2.5/500 = 5.0 repeats, and a speed of 2 m/s prints as 120.00 m/min.
        /// </summary>
        public override string ToString()
        {
            return base.ToString()
                + string.Format(": Duration: {0}ms, Speed: {1:0.00}m/min, Lost: {2:0.00}m equals {3:0.0} repeats, ErrorMessage: '{4}'",
                                (int)ErrorData.Stop.Subtract(ErrorData.Start).TotalMilliseconds,
                                ErrorData.CurrentSpeed_MperS * 60,
                                ErrorData.LostMeters,
                                1000.0 * ErrorData.LostMeters / RepeatHeight_mm,
                                ErrorData.ErrorMessage);
        }

        public override void BinaryRead(BinaryReader reader)
        {
            // The base block comes first in the stream, so it must be consumed before this block's
            // size field is read.
            base.BinaryRead(reader);
            long startPos = reader.BaseStream.Position;

            EmergencyError err = new EmergencyError();

            // Fields are read in exactly the order BinaryWrite writes them; the second int is the
            // value written from stackCount.
            int sizeInStream = reader.ReadInt32();
            int readVersion = reader.ReadInt32();
            err.Type = (EmergencyError.ErrorType)reader.ReadInt32();
            err.Start = DateTime.FromBinary(reader.ReadInt64());
            err.Stop = DateTime.FromBinary(reader.ReadInt64());
            err.CurrentSpeed_MperS = reader.ReadDouble();
            RepeatHeight_mm = reader.ReadDouble();
            int len = reader.ReadInt32();
            // The length prefix tells ReadBytes how many UTF-8 bytes belong to the message; an
            // empty message is stored with length 0.
            err.ErrorMessage = Encoding.UTF8.GetString(reader.ReadBytes(len));

            // Assigned only after every field was read, so a read that throws midway leaves the
            // previous ErrorData in place.
            ErrorData = err;

            // Prevent out of sync if version has changed
            int readIn = (int)(reader.BaseStream.Position - startPos);
            if (readIn < sizeInStream)
                reader.BaseStream.Seek(sizeInStream - readIn, SeekOrigin.Current);
        }

        public override void BinaryWrite(BinaryWriter writer)
        {
            base.BinaryWrite(writer);
            int stackCount = 0;
            // Encoded once, so the same byte count feeds both the block size and the length
            // prefix. ErrorMessage must not be null here.
            byte[] messageBytes = Encoding.UTF8.GetBytes(ErrorData.ErrorMessage);

            // Example: a 10-byte message gives a block size of 48 + 10 = 58.
            writer.Write(Version0Size + messageBytes.Length);
            writer.Write(stackCount);
            writer.Write((int)ErrorData.Type);
            writer.Write(ErrorData.Start.ToBinary());
            writer.Write(ErrorData.Stop.ToBinary());
            writer.Write(ErrorData.CurrentSpeed_MperS);
            writer.Write(RepeatHeight_mm);
            writer.Write(messageBytes.Length);
            writer.Write(messageBytes);
        }

        #endregion
    }

    public class BookmarkMachineStart : BookmarkCustom
    {
        /// <summary>
        /// Size of the extension block: size field 4 + second int 4 + PreviousStop 8 = 16.
        /// </summary>
        private const int Version0Size = 4 + 4 + 8;

        #region Constructors

        /// <summary>
        /// Constructs a new machine start (sub)type bookmark
        /// </summary>
        /// <param name="repeatNumber">Repeat number</param>
        public BookmarkMachineStart(int repeatNumber)
            : base(CustomizableBookmarkType.MachineStart, repeatNumber)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// MaxValue means no previous stop is known; ToString then falls back to the base text.
        /// </summary>
        public DateTime PreviousStop { get; set; } = DateTime.MaxValue;

        #endregion

        #region Methods

        public override string ToString()
        {
            if (PreviousStop == DateTime.MaxValue)
                return base.ToString();

            return $"{Type.GetDescription()} at Repeat {RepeatNumber} at {CreationDate.ToShortTimeString()} ({CreationDate.ToShortDateString()}) (Previous machine stopp at {PreviousStop.ToShortTimeString()})";
        }

        public override void BinaryRead(BinaryReader reader)
        {
            base.BinaryRead(reader);
            // A base block stored with Version 0 has no extension block after it, so nothing more
            // is read and PreviousStop keeps MaxValue.
            if (Version > 0)
            {
                long startPos = reader.BaseStream.Position;
                int sizeInStream = reader.ReadInt32();
                int readVersion = reader.ReadInt32();
                PreviousStop = DateTime.FromBinary(reader.ReadInt64());

                // Prevent out of sync if version has changed
                int readIn = (int)(reader.BaseStream.Position - startPos);
                if (readIn < sizeInStream)
                    reader.BaseStream.Seek(sizeInStream - readIn, SeekOrigin.Current);
            }
        }

        public override void BinaryWrite(BinaryWriter writer)
        {
            base.BinaryWrite(writer);
            int sizeRest = 0;
            // BinaryRead expects this block only when Version is above 0; the constructor sets
            // Version to 1 for new bookmarks.
            writer.Write(Version0Size);
            writer.Write(sizeRest);
            writer.Write(PreviousStop.ToBinary());
        }

        #endregion
    }

    public class BookmarkReference: BookmarkCustom
    {
        #region Constructors

        /// <summary>
        /// Constructs a new reference bookmark
        /// </summary>
        /// <param name="repeatNumber">Repeat number</param>
        public BookmarkReference(int repeatNumber)
            : base(CustomizableBookmarkType.ReferenceImage, repeatNumber)
        {
            // LastReferenceRepeat is static and shared by all instances, so it holds the repeat of
            // the most recently constructed reference bookmark. Bookmarks restored through
            // BinaryRead do not change it.
            LastReferenceRepeat = repeatNumber; // not necessarily consected. But nobody knows.
        }
        #endregion

        #region Properties
        /// <summary>
        /// returns the repeat number if the last reference
        /// </summary>
        public static int LastReferenceRepeat { get; private set; } = -1;

        #endregion
    }
}

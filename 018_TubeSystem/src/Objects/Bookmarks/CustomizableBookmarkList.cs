using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using TubeStorage.Binary;

namespace TubeSystem.Objects.Bookmarks
{
    /// <summary>
    /// The customizable bookmarks of a roll; each is stored as its type followed by its own binary
    /// form.
    /// </summary>
    public class CustomizableBookmarkList : List<ICustomizableBookmark>, IBinaryAccess
    {
        int IBinaryAccess.BinaryRead(IBinaryTypeIO io, BinaryReader reader, short aObjectVersion)
        {
            Clear();
            int count = reader.ReadInt32();
            for (int i = 0; i < count; i++)
            {
                var bookmark = Create((CustomizableBookmarkType)reader.ReadInt32());
                bookmark.BinaryRead(reader);
                Add(bookmark);
            }
            return -1;
        }

        /// <summary>
        /// Kept apart from BinaryRead: the factory also draws WPF symbols, which Mono cannot load,
        /// so a list without bookmarks stays readable there.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static ICustomizableBookmark Create(CustomizableBookmarkType type)
        {
            return CustomizableBookmarkFactory.Create(type, 0);
        }

        int IBinaryAccess.BinaryWrite(IBinaryTypeIO io, BinaryWriter writer)
        {
            writer.Write(Count);
            foreach (var bookmark in this)
            {
                writer.Write((int)bookmark.Type);
                bookmark.BinaryWrite(writer);
            }
            return -1;
        }

        short IBinaryBase.Version { get => 0; set { } }

        bool IBinaryBase.IsFixedSize => false;

        int IBinaryBase.StorageSize => -1;
    }
}

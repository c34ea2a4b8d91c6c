using System;

namespace TubeStorage.Xml
{
    /// <summary>
    /// Version recorded in a serialized document, read without deserializing it. Versions always
    /// have four parts (missing parts read as 0), so 5.5 compares equal to 5.5.0.0.
    /// </summary>
    public sealed class ObjectVersion : IEquatable<ObjectVersion>
    {
        private ObjectVersion(Version typeAssemblyVersion)
        {
            TypeAssemblyVersion = typeAssemblyVersion;
        }

        /// <summary>
        /// No version recorded (0.0.0.0).
        /// </summary>
        public static ObjectVersion Zero { get; } = new ObjectVersion(new Version(0, 0, 0, 0));

        /// <summary>
        /// The recorded version.
        /// </summary>
        public Version TypeAssemblyVersion { get; }

        /// <summary>
        /// Reads a version text; null or unreadable text gives <see cref="Zero"/>.
        /// </summary>
        internal static ObjectVersion Parse(string text)
        {
            if (!Version.TryParse(text, out Version version))
            {
                return Zero;
            }
            return new ObjectVersion(new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0)));
        }

        public bool Equals(ObjectVersion other)
        {
            return !ReferenceEquals(other, null) && TypeAssemblyVersion.Equals(other.TypeAssemblyVersion);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ObjectVersion);
        }

        public override int GetHashCode()
        {
            return TypeAssemblyVersion.GetHashCode();
        }

        public override string ToString()
        {
            return TypeAssemblyVersion.ToString();
        }

        public static bool operator ==(ObjectVersion left, ObjectVersion right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(ObjectVersion left, ObjectVersion right)
        {
            return !(left == right);
        }
    }
}

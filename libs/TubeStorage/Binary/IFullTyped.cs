using System;

namespace TubeStorage.Binary
{
    /// <summary>
    /// An object that names the type it is tagged with in binary data.
    /// </summary>
    internal interface IFullTyped
    {
        Type FullType { get; }
    }
}

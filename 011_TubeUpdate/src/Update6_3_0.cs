using System;

namespace TubeUpdate
{
    /// <summary>
    /// Settings saved before 6.3.0 are rewritten by the update with the current version. Nothing
    /// in them is changed beyond that rewrite.
    /// </summary>
    internal class Update6_3_0 : Update
    {
        public Update6_3_0()
            : base(new Version(6, 3, 0))
        {
        }

        internal override void Prepare(CompatibilityInfo info)
        {
        }

        internal override void Apply(CompatibilityInfo info)
        {
        }
    }
}

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Brilato.Core
{
    /// <summary>
    /// The named colours an operator can choose for drawings on the image (e.g. the processing
    /// area of the distance monitoring), by their names, which Color.FromName reads back.
    /// </summary>
    public static class ColorList
    {
        public static List<Color> Colors { get; } = Enum.GetValues(typeof(KnownColor)).Cast<KnownColor>()
            .Select(Color.FromKnownColor)
            .Where(c => !c.IsSystemColor && c.A == 255)
            .ToList();
    }
}

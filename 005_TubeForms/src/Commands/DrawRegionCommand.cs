using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Runtime.InteropServices;
using Brilato.Core;
using ImageUI;
using TubeContracts.Enums;
using Image = Brilato.Core.ImageProcessing.Image;
using Region = Brilato.Core.ImageProcessing.Region;

namespace TubeForms.Commands
{
  /// <summary>
  /// Paints whole areas into the zone map in the pen colours of their zone types: the area the
  /// magic wand selected, or the zones of a mask made from the PDF, whose pixels carry the
  /// colour of their zone type.
  /// </summary>
  public class DrawRegionCommand : DrawOnImageCommand
  {
    private Dictionary<ZoneType, Region> regions;

    /// <summary>
    /// The region as a zone of zoneType.
    /// </summary>
    public DrawRegionCommand(Region region, ZoneType zoneType) : base(new List<DrawingLineInfo>())
    {
      regions = new Dictionary<ZoneType, Region> { { zoneType, region ?? new Region() } };
    }

    /// <summary>
    /// The pixels of mask whose colour (alpha aside) is that of a zone type in zoneToColorMapping
    /// as zones of that type; no mask paints nothing.
    /// </summary>
    public DrawRegionCommand(Image mask, Dictionary<ZoneType, Color> zoneToColorMapping) : base(new List<DrawingLineInfo>())
    {
      regions = new Dictionary<ZoneType, Region>();
      if (mask == null || zoneToColorMapping == null)
        return;

      int width = mask.Width, height = mask.Height;
      var colors = new int[width * height];
      var area = new Rectangle(0, 0, width, height);
      using (Bitmap argb = mask.Bitmap.Clone(area, PixelFormat.Format32bppArgb))
      {
        BitmapData data = argb.LockBits(area, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
        for (int y = 0; y < height; y++)
          Marshal.Copy(data.Scan0 + y * data.Stride, colors, y * width, width);
        argb.UnlockBits(data);
      }

      foreach (var zone in zoneToColorMapping)
      {
        int rgb = zone.Value.ToArgb() & 0xFFFFFF;
        byte[] pixels = colors.Select(c => (c & 0xFFFFFF) == rgb ? (byte)255 : (byte)0).ToArray();
        regions[zone.Key] = Region.FromMask(pixels, width, height, Point.Empty);
      }
    }

    public override void Execute(object o)
    {
      Graphics g = o as Graphics;
      foreach (var region in regions)
      {
        using (var brush = new SolidBrush(DrawPenCommand.PenColorOf(region.Key)))
          region.Value.Fill(g, brush);
      }
    }

    /// <summary>
    /// Areas draw nothing in the preliminary pass.
    /// </summary>
    public override void PreliminaryExecute(object o) { }

    public override void Shift(Point offset)
    {
      regions = regions.ToDictionary(r => r.Key, r => r.Value.Offset(offset));
    }
  }
}

namespace JalbeNix.MV.BlueFox
{
    /// <summary>
    /// Size of the images the camera delivers.
    /// </summary>
    public partial class CameraSettings
    {
        /// <summary>
        /// Bytes of one image of the current AOI as the driver delivers it (RGBx888, 4 bytes per
        /// pixel).
        /// </summary>
        public int FullImageSize
        {
            get
            {
                var aoi = this.Aoi;
                return aoi.Width * aoi.Height * Camera.BytesPerPixel;
            }
        }
    }
}

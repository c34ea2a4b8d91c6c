namespace Brilato.Core.Converter
{
    /// <summary>
    /// Sizes in pixels of a morphology filter (defect filter, expansion, hole filling) against the
    /// entries of the lists that offer them: entry 0 is no filter (0 pixels), entry n is 2n + 1
    /// pixels (3, 5, 7, ...). A size between two entries goes to the lower one.
    /// </summary>
    public class PixelToSelectedIndexConverter : Converter<PixelToSelectedIndexConverter, int, int>
    {
        public override int Convert(int pixels)
        {
            return pixels < 3 ? 0 : (pixels - 1) / 2;
        }

        public override int ConvertBack(int index)
        {
            return index <= 0 ? 0 : 2 * index + 1;
        }
    }
}

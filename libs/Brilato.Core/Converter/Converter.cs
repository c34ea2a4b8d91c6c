namespace Brilato.Core.Converter
{
    /// <summary>
    /// A conversion between two kinds of value with its way back, used through its one instance:
    /// Converter&lt;PixelToSelectedIndexConverter, int, int&gt;.Instance.Convert(5), or
    /// PixelToSelectedIndexConverter.Instance.
    /// </summary>
    public abstract class Converter<TConv, TIn, TOut> where TConv : Converter<TConv, TIn, TOut>, new()
    {
        public static TConv Instance { get; } = new TConv();

        public abstract TOut Convert(TIn value);

        public abstract TIn ConvertBack(TOut value);
    }
}

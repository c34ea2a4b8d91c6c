/*
 * Plain data holder for an article's layout: web width, lane offset and positions, repeat size,
 * images per lane and PDF references.
 */
namespace JalbeNix.ServiceRegistry.ServiceContracts
{
    public class ConnectArticleBase
    {
        public string ArticleID;
        public string ArticleDescription;
        public string TemplateName;
        public double WebWidth;
        public double LaneOffset;
        public double[] Lanes;
        public double RepeatHeight;
        public double RepeatWidth;
        public int ImagesPerLane;
        public string[] PdfReferences;
        public string PdfDiecut;

        public override string ToString()
        {
            // Lanes must not be null here, since its Length is read.
            return $"Article: ArticleID={ArticleID}, Lanes={Lanes.Length}, RepeatHeight={RepeatHeight}, RepeatWidth={RepeatWidth}";
        }
    }
}

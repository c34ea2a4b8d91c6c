/*
 * Checks that user messages, report translations, images and enum descriptions load from their
 * resources with the expected text and size.
 */
using System.ComponentModel;
using TubeContracts.Enums;
using TubeContracts.Enums.Extensions;
using TubeResources;
using Xunit;

namespace TubeScan.Tests.Resources
{
    public class ResourcesTests
    {
        [Fact]
        public void MessagesTranslationsAndImagesLoadFromTheirResources()
        {
            Assert.Equal("Averaging running ...\nRun reset to restart averaging.", UserMessages.AVERAGING_RESET_REQUIRED);
            Assert.Equal("USB hard disk", UserMessages.USB_HDD);
            Assert.Equal("Page {0} of {1}", PDFReportTranslations.PAGE_M_OF_N);
            Assert.Equal(16, TubeResources.Properties.Resources.butOk.Width);
            Assert.Equal("small", LaneDefectSize.Small.GetDescription());
            Assert.Equal("German", Language.nqGerman.GetDescription());
            // The default enum converter would return the name Large; the lower-case text shows
            // the type's own converter returns its description.
            Assert.Equal("large", TypeDescriptor.GetConverter(typeof(LaneDefectSize)).ConvertToString(LaneDefectSize.Large));
        }
    }
}

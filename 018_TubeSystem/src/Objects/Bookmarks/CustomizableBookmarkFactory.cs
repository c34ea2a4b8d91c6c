/*
 * Maps bookmark types to concrete bookmark objects and to the glyphs drawn for them. Create picks
 * a bookmark class from the type, and the GetSymbol extension returns the glyph for that same
 * type, or null when nothing should be drawn. Most glyphs are built once in static fields and
 * shared by every caller. One of them uses a font file loaded from beside the assembly, so that
 * file must exist when the class is first touched. Whether camera errors show also depends on the
 * roll map view settings, which are read at call time.
 */
using System.Globalization;
using System.IO;
using System.Windows;
using System.Windows.Media;
using AuxiliaryFunctions;
using AuxiliaryFunctions.Extensions;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;

namespace TubeSystem.Objects.Bookmarks
{
    public static class CustomizableBookmarkFactory
    {
        #region Methods

        /// <summary>
        /// Create a bookmark object depending on the type
        /// </summary>
        /// <param name="type">Bookmark type</param>
        /// <param name="repeatNumber">Repeat number</param>
        /// <returns>Bookmark object</returns>
        public static ICustomizableBookmark Create(CustomizableBookmarkType type, int repeatNumber)
        {
            // Only three types get a dedicated class. Every other value, including MachineStop and
            // Teached, falls to BookmarkCustom, which is handed the type explicitly.
            switch (type)
            {
                case CustomizableBookmarkType.MachineStart:
                    return new BookmarkMachineStart(repeatNumber);
                case CustomizableBookmarkType.CameraError:
                    return new BookmarkCameraError(repeatNumber);
                case CustomizableBookmarkType.ReferenceImage:
                    return new BookmarkReference(repeatNumber);
                default:
                    return new BookmarkCustom(type, repeatNumber);
            }
        }

        /// <summary>
        /// Callers must handle a null result, which means no glyph is drawn. Known types share one
        /// static FormattedText instance, so anything changed on it shows on every bookmark of that
        /// type.
        /// </summary>
        public static FormattedText GetSymbol(this ICustomizableBookmark bookmark)
        {
            switch (bookmark.Type)
            {
                // MachineStop draws nothing, even though a Stop glyph is built below.
                case CustomizableBookmarkType.MachineStop:
                    return null;
                case CustomizableBookmarkType.MachineStart:
                    return Start;
                case CustomizableBookmarkType.ReferenceImage:
                    return CameraSymbol;
                case CustomizableBookmarkType.Teached:
                    return TeachSymbol;
                case CustomizableBookmarkType.CameraError:
                    // The settings are looked up on every call, so toggling ShowCameraErrors takes
                    // effect on the next call without rebuilding anything. A missing entry, or one
                    // that is not IRollMapBaseSettings, also hides the glyph.
                    var settings = ServiceExtensions.Settings[SettingsType.RollMapView] as IRollMapBaseSettings;
                    if (settings == null || !settings.ShowCameraErrors)
                        return null;
                    return CameraError;
                default:
                    // Unknown types get a fresh "?" in Arial on each call rather than a cached
                    // instance, using the same size, brush and scaling as the other glyphs.
                    return new FormattedText("?", CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Arial"), 20, Brushes.Black, s_PixelsPerDip);
            }
        }

        /// <summary>
        /// Builds the typeface from the TubeScan.ttf file in the assembly directory. The
        /// "./#TubeScan" part selects the family named TubeScan inside that file.
        /// </summary>
        private static Typeface GetTubeScanFont()
        {
            return new Typeface(new FontFamily(new System.Uri(Path.Combine(nqDirectory.AssemblyDirectory, "TubeScan.ttf"), System.UriKind.Absolute),"./#TubeScan"),System.Windows.FontStyles.Normal, System.Windows.FontWeights.Regular, System.Windows.FontStretches.Normal);
        }

        #endregion

        #region Fields
        /// <summary>
        /// Each Webdings glyph is 20 units high, black, laid out left to right with invariant
        /// culture.
        /// </summary>
        private static FormattedText CameraSymbol = new FormattedText("\uF0B9",
                                                                      CultureInfo.InvariantCulture,
                                                                      FlowDirection.LeftToRight,
                                                                      new Typeface("Webdings"),
                                                                      20,
                                                                      Brushes.Black, s_PixelsPerDip);

        private static FormattedText Start = new FormattedText("\uF034",
                                                               CultureInfo.InvariantCulture,
                                                               FlowDirection.LeftToRight,
                                                               new Typeface("Webdings"),
                                                               20,
                                                               Brushes.Black, s_PixelsPerDip);

        private static FormattedText Stop = new FormattedText("\uF03B",
                                                              CultureInfo.InvariantCulture,
                                                              FlowDirection.LeftToRight,
                                                              new Typeface("Webdings"),
                                                              20,
                                                              Brushes.Black, s_PixelsPerDip);

        private static FormattedText CameraError = new FormattedText("\uF072",
                                                                      CultureInfo.InvariantCulture,
                                                                      FlowDirection.LeftToRight,
                                                                      new Typeface("Webdings"),
                                                                      20,
                                                                      Brushes.Black, s_PixelsPerDip);

        /// <summary>
        /// Static fields initialize in text order, so TubeScanFont must stay above TeachSymbol. If
        /// it were moved below, TeachSymbol would be built with a null typeface.
        /// </summary>
        private static readonly Typeface TubeScanFont = GetTubeScanFont();
        private static FormattedText TeachSymbol = new FormattedText("A",
                                                                      CultureInfo.InvariantCulture,
                                                                      FlowDirection.LeftToRight,
                                                                      TubeScanFont,

                                                                      20,
                                                                      Brushes.Black, s_PixelsPerDip);


        /// <summary>
        /// As a const, this value is fixed at compile time, so the field initializers above can use
        /// it even though it is declared last. A value of 1 means one device pixel per
        /// device-independent unit.
        /// </summary>
        private const double s_PixelsPerDip = 1;


        #endregion
    }
}

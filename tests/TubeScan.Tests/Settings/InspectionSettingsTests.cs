/*
 * Builds settings objects directly and checks the rules their setters keep. Keys are chosen only
 * from a fixed set and stored upper case. Numbers are clamped into their ranges, names are
 * localized, Assign copies values, and a scan mode sets up its stripe. Cylinders are replaced by
 * name, and a blank colour name is turned away. Tests that change the global settings or the
 * thread's UI culture save the old value first and restore it in a finally block.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using Brilato.Core;
using Brilato.Core.SystemSettings;
using Xunit;

namespace TubeScan.Tests.Settings
{
    /// <summary>
    /// The value checks of the settings the inspection, zone editor and visual settings windows
    /// change, set as the windows set them.
    /// </summary>
    [Collection("nqDirectory")]
    public class InspectionSettingsTests
    {
        [Fact]
        public void OnlyAKeyOfTheSetIsChosenWhateverItsCase()
        {
            // The default key is "NORMAL". "dark" is stored as "DARK", and "COARSE" is ignored, so
            // the previous key stays.
            var light = new HRLightInspectionSettings();
            Assert.Equal("NORMAL", light.SelectedSettingsKey);

            light.SelectedSettingsKey = "dark";
            Assert.Equal("DARK", light.SelectedSettingsKey);
            light.SelectedSettingsKey = "COARSE";
            Assert.Equal("DARK", light.SelectedSettingsKey);
            Assert.Equal("MEDIUM", new HRDefectInspectionMatrixSettings().SelectedSettingsKey);
        }

        [Fact]
        public void TheCoarseInspectionIsLessSensitiveThanTheFine()
        {
            // The LR defaults have the higher thresholds of the two.
            Assert.True(new LRLightInspectionSettings().Selected.BrighterThreshold > new HRLightInspectionSettings().Selected.BrighterThreshold);
            Assert.True(new LRColorInspectionSettings().Selected.ColorDistanceThreshold > new HRColorInspectionSettings().Selected.ColorDistanceThreshold);
        }

        [Fact]
        public void NamesAreShownInTheOperatorsLanguageWhereTheEntryHasOne()
        {
            CultureInfo before = Thread.CurrentThread.CurrentUICulture;
            // The entry's localization is keyed by the language "de", and the de-DE UI culture
            // picks it; "LARGE" has none, so its key is shown as it is.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
            try
            {
                var sizes = new HRDefectInspectionSettings();
                sizes.Entries["SMALL"].Localizable = true;
                sizes.Entries["SMALL"].Localization = new nqLocalization { { "de", "Klein" } };

                var names = sizes.GetLocalizedKeyNamesRange().ToDictionary(p => p.Key, p => p.Value);

                Assert.Equal("Klein", names["SMALL"]);
                Assert.Equal("LARGE", names["LARGE"]);
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = before;
            }
        }

        [Fact]
        public void ThePenSizeStaysWithinItsRange()
        {
            var zones = new ZoneProcessingSettings { MinimumPenSize = 2, MaximumPenSize = 20 };
            // Worked numbers: 50 is cut to the maximum of 20; lowering the maximum to 10 pulls the
            // current 20 down with it; 0 is raised to the minimum of 2.
            zones.PenSize = 50;
            Assert.Equal(20, zones.PenSize);
            zones.MaximumPenSize = 10;
            Assert.Equal(10, zones.PenSize);
            zones.PenSize = 0;
            Assert.Equal(2, zones.PenSize);
        }

        [Fact]
        public void ThresholdsStayWithinTheirRange()
        {
            var matrix = new AutoMatrixDetectionSettings { MinimumMatrixDetectionThresholdInGrayValues = 30, MaximumMatrixDetectionThresholdInGrayValues = 200 };
            // 250 is cut to the maximum of 200; the wand's 0 is raised to its own minimum.
            matrix.ThresholdAsGrayValue = 250;
            Assert.Equal(200, matrix.ThresholdAsGrayValue);
            var wand = new AutoMatrixMagicWandToolSettings();
            wand.ThresholdAsGrayValue = 0;
            Assert.Equal(wand.MinimumThresholdInGrayValues, wand.ThresholdAsGrayValue);
        }

        [Fact]
        public void TheMagicWandGrowsAsTheSystemSettingsSay()
        {
            MagicWandToolSettings system = GD.SystemSettings.ZoneProcessingConfiguration.MagicWandToolSettings;
            int before = system.ExpansionSizeInPixel;
            // A new wand settings object reads its expansion from the system settings, so the 7
            // set there shows up.
            system.ExpansionSizeInPixel = 7;
            try
            {
                Assert.Equal(7, new AutoMatrixMagicWandToolSettings().ExpansionSizeInPixel);
            }
            finally
            {
                system.ExpansionSizeInPixel = before;
            }
        }

        [Fact]
        public void LiveViewOptionsStayWithinTheirRangeAndAreCopiedWithTheEnhancement()
        {
            // 12 is capped at the view settings' maximum, -5 becomes 0 and a gallery length of 0
            // becomes 1.
            var view = new nqSystemSettingsDefectViewEnhancement { NumberOfRepeatsToShowInLiveView = 12, DefectsAfterGlowTime = -5, LiveGalleryLength = 0 };
            Assert.Equal(DefectViewSettings.MaximumNumberOfRepeatsToShowInLiveView, view.NumberOfRepeatsToShowInLiveView);
            Assert.Equal(0, view.DefectsAfterGlowTime);
            Assert.Equal(1, view.LiveGalleryLength);

            view.ScreenSplitting = ScreenSplitting.Vertical;
            var copy = new nqSystemSettingsDefectViewEnhancement();
            // Assign copies ScreenSplitting into the other object.
            copy.Assign(view);
            Assert.Equal(ScreenSplitting.Vertical, copy.ScreenSplitting);
        }

        [Fact]
        public void TheTextureToleranceIsAPercentage()
        {
            // The tolerance is held between 0 and 100: 140 becomes 100 and -1 becomes 0.
            var texture = new TextureInspectionSettings { BlobsLightTolerancePercentage = 140 };
            Assert.Equal(100, texture.BlobsLightTolerancePercentage);
            texture.BlobsLightTolerancePercentage = -1;
            Assert.Equal(0, texture.BlobsLightTolerancePercentage);
        }

        [Fact]
        public void ChoosingAScanModeSetsUpItsStripe()
        {
            nqUserSettings previous = GD.Settings;
            // A fresh user settings object, so the REFLECTIVE entry added below doesn't stay in
            // the shared one.
            GD.Settings = new nqUserSettings();
            try
            {
                GD.Settings.mScanModeInspectionSettings.Add("REFLECTIVE", new nqScanModeInspectionSetting { PhysicalStripeHeight_mm = 5, GlobalStripeOffset = 3, StripeOffsets = { 1, 2 } });
                var scanModes = new ScanModeInspectionSettings();
                int changes = 0;
                // Counts only notifications with a null property name, the kind raised for the
                // whole object.
                scanModes.PropertyChanged += (s, e) => changes += e.PropertyName == null ? 1 : 0;

                // "reflective" matches REFLECTIVE whatever its case. "TRANSMISSIVE" was never
                // added, so it is ignored and raises nothing, which leaves exactly one
                // whole-object notification.
                scanModes.SelectedSettingsKey = "reflective";
                scanModes.SelectedSettingsKey = "TRANSMISSIVE";

                Assert.Equal("REFLECTIVE", scanModes.SelectedSettingsKey);
                Assert.Equal(1, changes);
                // The 5 mm stripe comes back as 50 camera lines.
                Assert.Equal(50, scanModes.CameraStripeHeight_lines);
                // The offsets {1, 2} come back filled with zeros up to four entries.
                Assert.Equal(new[] { 1, 2, 0, 0 }, scanModes.StripeOffsetArray());
                Assert.Single(scanModes.Where(m => m.Value.GlobalStripeOffset == 3));
                // The selected key goes into the serialized XML as well.
                Assert.Contains("SelectedSettingsKey", TubeStorage.Xml.CustomXmlSerializer.Serialize(scanModes, 1, "ScanMode", null).OuterXml);
            }
            finally
            {
                GD.Settings = previous;
            }
        }

        [Fact]
        public void TheYSynchronisationIsTheJobSetting()
        {
            bool before = GD.Settings.DisableYSynchronisation;
            try
            {
                // Setting the property on a new RegistrationSettings writes through to the global
                // job setting.
                new RegistrationSettings { DisableYSynchronisation = !before };
                Assert.Equal(!before, GD.Settings.DisableYSynchronisation);
            }
            finally
            {
                GD.Settings.DisableYSynchronisation = before;
            }
        }

        [Fact]
        public void ACylinderOfTheSameNameTakesThePlaceOfTheOldOne()
        {
            var cylinders = new CylindersSettings();
            cylinders.Add(new nqCylinderSetting { Name = "B", UserEnteredLength_mm = 500 });
            cylinders.Add(new nqCylinderSetting { Name = "a", UserEnteredLength_mm = 300, LengthOffset_mm = 2 });
            // Names match ignoring case, so "b" replaces "B" and keeps its own spelling.
            cylinders.Add(new nqCylinderSetting { Name = "b", UserEnteredLength_mm = 600 });

            Assert.Equal(new[] { "a", "b" }, cylinders.ToSortedArray().Select(c => c.Name));
            // Worked number: 300 entered plus an offset of 2 gives a real length of 302.
            Assert.Equal(302, cylinders.ElementFromName("A").RealLength_mm);
            // Removing "B" also removes "b", since names are compared ignoring case.
            cylinders.RemoveByName("B");
            Assert.Null(cylinders.ElementFromName("b"));
        }

        [Fact]
        public void AnEmptyZoomColourNameIsNotTaken()
        {
            // A name of only a space is turned away and the default "Blue" stays.
            var ui = new UISettings { ZoomRectangleColorName = " " };
            Assert.Equal("Blue", ui.ZoomRectangleColorName);
        }
    }
}

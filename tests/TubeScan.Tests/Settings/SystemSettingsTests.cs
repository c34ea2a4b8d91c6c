/*
 * Checks that nqSystemSettings reads its recent operators from the PdfReportSettings registered in
 * an in-memory settings service, and that RemoveObsoleteSettings tidies that list. The registry is
 * uninitialized before and after the test so the registration does not carry over.
 */
using System;
using System.Collections.ObjectModel;
using Brilato.Core;
using JalbeNix.PdfReport.Settings;
using JalbeNix.ServiceRegistry;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Settings
{
    /// <summary>
    /// The machine's settings (GD.SystemSettings) that the server side hands to other programs.
    /// </summary>
    public class SystemSettingsTests : IDisposable
    {
        public SystemSettingsTests()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
        }

        [Fact]
        public void TheRecentOperatorsAreThoseTheOperatorWindowKeepsCleanedOfBlanksAndDoubles()
        {
            var report = new PdfReportSettings { RecentOperators = new ObservableCollection<string> { "Anna", " ", "Ben", "Anna" } };
            new MemorySettingsService().Add(report);
            var settings = new nqSystemSettings();

            settings.RemoveObsoleteSettings();

            // Both lists match, so the cleanup writes into the report settings themselves; the
            // blank and the second "Anna" are removed and the first occurrences keep their order.
            Assert.Equal(new[] { "Anna", "Ben" }, settings.RecentOperators);
            Assert.Equal(new[] { "Anna", "Ben" }, report.RecentOperators);
        }
    }
}

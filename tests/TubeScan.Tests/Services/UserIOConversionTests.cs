/*
 * Tests the user IO conversion service from its first use onwards. The service is created and the
 * registry initialized before any user IO settings exist, so the first conversions run in
 * millimetres. Then settings are added and switched off metric, and the same calls must answer in
 * inches and feet. The constructor clears the registry and forces the invariant culture, so the
 * expected strings do not depend on the machine's decimal separator. Dispose puts both back so
 * that the next test starts from an empty registry.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using Brilato.Core.Services;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Configuration;
using TubeScan.Tests.Helpers;
using Xunit;

namespace TubeScan.Tests.Services
{
    public class UserIOConversionTests : IDisposable
    {
        /// <summary>
        /// Read when the field is initialized, before the constructor swaps in the invariant
        /// culture, so Dispose can restore the thread's own culture.
        /// </summary>
        private readonly CultureInfo m_Culture = Thread.CurrentThread.CurrentCulture;

        /// <summary>
        /// The user IO settings as the settings window changes them.
        /// </summary>
        private class UserIOSettings : ISettings, IStringFormattingSettings, INotifyPropertyChanged
        {
            private bool m_Metric = true;
            public SettingsType[] Type => new[] { SettingsType.UserIO };
            public Settingsgroup Settingsgroup => Settingsgroup.UserInterface;
            public string Name => "UserIO";
            public void Assign(object other) { }
            public event PropertyChangedEventHandler PropertyChanged;

            public bool Metric
            {
                get => m_Metric;
                // Raises PropertyChanged on every set, even if the value is unchanged; the
                // conversion service must react to this notification for the inch assertions below
                // to pass.
                set { m_Metric = value; PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Metric))); }
            }
        }

        public UserIOConversionTests()
        {
            // Services left registered by earlier tests would otherwise answer Initialize and the
            // indexer here.
            ServiceExtensions.Services.Uninitialize();
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public void Dispose()
        {
            Thread.CurrentThread.CurrentCulture = m_Culture;
            ServiceExtensions.Services.Uninitialize();
        }

        /// <summary>
        /// As the workflow editor starts: the registry is initialized before the user IO settings
        /// are registered (metric until then); switching them to inches changes the conversion
        /// and tells the listeners.
        /// </summary>
        [Fact]
        public void ConvertsBothWaysInTheUsersUnits()
        {
            var settingsService = new MemorySettingsService();
            // The instance is not kept; the test reaches it through the registry once Initialize
            // has run.
            new UserIOConversion();
            Assert.True(ServiceExtensions.Services.Initialize());
            var conversion = (IUserIOConversionService)ServiceExtensions.Services[ServiceType.UserIOConversionService];
            int changes = 0;
            conversion.UserFormatChanged += () => changes++;

            Assert.Equal(12.5, conversion.UserToMM("12.5"));
            // Worked number: 1234.5678 mm is shown as "1234.57", two decimals in metric mode.
            Assert.Equal("1234.57", conversion.MMToUser(1234.5678));
            Assert.Equal("mm", conversion.UserUnitMM);

            var userIO = new UserIOSettings();
            settingsService.Add(userIO);
            userIO.Metric = false;
            // Two notifications are expected in total from adding the settings and switching them
            // to inches.
            Assert.Equal(2, changes);

            // In inches "1" becomes 25.4 mm and 50.8 mm is shown as "2"; in feet "3" becomes 3 ×
            // 0.3048 m, and 3.048 m with the format "{0:0.0}" gives "10.0".
            Assert.Equal(25.4, conversion.UserToMM("1"), 6);
            Assert.Equal("2", conversion.MMToUser(50.8));
            Assert.Equal(0.3048 * 3, conversion.UserToM("3"), 6);
            Assert.Equal("10.0", conversion.MToUser(3.048, "{0:0.0}"));
            Assert.Equal("ft", conversion.UserUnitM);

            // Text that doesn't parse and empty text give the default passed in; null with no
            // default gives 0.
            Assert.Equal(7, conversion.UserToMM("abc", 7));
            Assert.Equal(7, conversion.UserToM("", 7));
            Assert.Equal(0, conversion.UserToMM(null));
        }
    }
}

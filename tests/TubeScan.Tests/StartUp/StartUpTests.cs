/*
 * Covers pieces used at start-up. These are the command-line parser with the argument forms the
 * program registers, the licence service when the maker's licence is absent, the capture-only
 * switch, and the line-based command server reached over loopback. Each test points
 * nqDirectory.BasePath at a fresh temporary folder and clears the service registry before and
 * after, so files and registrations do not reach the next test. The shared xUnit collection keeps
 * these tests from running in parallel with others that use nqDirectory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using AuxiliaryFunctions.CommandLineParser;
using Brilato.Licensing;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using JalbeNix.TelnetCommandServer;
using TubeScan.Tests.Helpers;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.StartUp
{
    [Collection("nqDirectory")]
    public class StartUpTests : IDisposable
    {
        private readonly TempFolder m_Folder = new TempFolder();

        public StartUpTests()
        {
            nqDirectory.BasePath = m_Folder.Path;
            ServiceExtensions.Services.Uninitialize();
        }

        public void Dispose()
        {
            ServiceExtensions.Services.Uninitialize();
            m_Folder.Dispose();
        }

        [Fact]
        public void EveryKindOfArgumentTheProgramRegistersIsParsed()
        {
            // An argument with a count takes that many following values, and one without a count
            // is a flag. A pattern with groups is matched against the argument text, and its
            // groups become the values.
            var arguments = new Arguments()
                .AddArgument("configpath", 1).AddArgument("usesim", 3).AddArgument("simser", 1).AddArgument("Vision")
                .AddArgument(@"(l|L):(.+)").AddArgument(@"CommandPort:(\d+)");

            // Both "/" and "-" prefixes are accepted, and a value containing a space stays one
            // element. Because "/vision" sets "Vision", names match regardless of case.
            arguments.EvaluateArguments(new[] { "/configpath", "/tmp/config dir", "-usesim", "sim.raw", "10", "512", "/L:en-US", "/CommandPort:4711", "/vision" });

            Assert.Equal("/tmp/config dir", arguments["configpath"].Values[0]);
            Assert.Equal(new[] { "sim.raw", "10", "512" }, arguments["usesim"].Values);
            Assert.Equal(new[] { "L", "en-US" }, arguments[@"(l|L):(.+)"].Values);
            Assert.Equal("4711", arguments[@"CommandPort:(\d+)"].Values[0]);
            Assert.True(arguments["Vision"].IsSet);
            // The indexer also accepts this pattern for usesim, and its third value is again
            // "512".
            Assert.Equal("512", arguments[@"usesim *(\S+) *(\d*) *(\d*)"].Values[2]);
            // simser was registered but not given.
            Assert.False(arguments["simser"].IsSet);
        }

        [Fact]
        public void UnknownAndIncompleteArgumentsStayUnset()
        {
            var arguments = new Arguments().AddArgument("configpath", 1).AddArgument("simser", 1);

            // Stray text and unknown names are ignored. "/simser" comes last, so the one value it
            // needs is missing and it stays unset.
            arguments.EvaluateArguments(new[] { "stray", "/bogus", "x", "/simser" });

            Assert.False(arguments["simser"].IsSet);
            Assert.Empty(arguments["simser"].Values);
            Assert.False(arguments["configpath"].IsSet);
            // Looking up a name that was never registered returns an unset entry instead of
            // failing.
            Assert.False(arguments["bogus"].IsSet);
        }

        [Fact]
        public void WithoutTheMakersLicenceNoFeatureIsLicensedEvenWithALicenceFile()
        {
            // The folder is created first because File.WriteAllText does not create directories.
            Directory.CreateDirectory(nqDirectory.pathRenlatixConfig);
            File.WriteAllText(Path.Combine(nqDirectory.pathRenlatixConfig, LicenseService.LicenseFileName), "QLinkRewinder=1");
            // The constructor registers the service, which is then fetched by service type.
            new LicenseService();

            var license = ServiceExtensions.Services[ServiceType.LicenseService] as ILicenseService;
            Assert.False(license.IsValid);
            // Every feature is off, including the one named in the licence file.
            Assert.All(Enum.GetValues(typeof(Licenses)).Cast<Licenses>(), feature => Assert.False(license.IsLicenseFeatureEnabled(feature)));
            Assert.Equal(LicenseType.Disabled, license.GetLicenseType(Licenses.FastCut));
        }

        /// <summary>
        /// A run started with /captureonly only acquires the stripes.
        /// </summary>
        [Fact]
        public void ARunStartedWithCaptureOnlyOnlyAcquires()
        {
            try
            {
                // The flag is added to the shared Arguments.Instance, which is where
                // GD.Production.CaptureOnly is read from here.
                Arguments.Instance.AddArgument("captureonly").EvaluateArguments(new[] { "/captureonly" });
                Assert.True(Brilato.Core.GD.Production.CaptureOnly);
            }
            finally
            {
                // Evaluating an empty list resets the shared instance, so capture-only does not
                // stay set for later tests.
                Arguments.Instance.EvaluateArguments(new string[0]);
            }
        }

        /// <summary>
        /// The start's service setup registers the server, which listens only once started (with
        /// /CommandPort:n).
        /// </summary>
        [Fact]
        public void TheRegisteredCommandServerListensOnceStartedAndAnswersOverLoopback()
        {
            // Handlers are registered by command word. The remaining words arrive as strings, and
            // the returned string is sent back as the reply line.
            CommandServer.Register("add", args => args.Select(int.Parse).Sum().ToString());
            new CommandServer();
            try
            {
                Assert.True(ServiceExtensions.Services.Initialize());
                Assert.NotNull(ServiceExtensions.Services[ServiceType.CommandServer]);
                // A port of 0 shows that the server is registered but not yet listening.
                Assert.Equal(0, CommandServer.Port);
                // Binding to port 0 lets the system choose a free port, which CommandServer.Port
                // then reports.
                CommandServer.Start(IPAddress.Loopback, 0);
                using (var client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, CommandServer.Port);
                    var reader = new StreamReader(client.GetStream());
                    // Commands are lines ending in CR LF, and AutoFlush sends each one at once.
                    var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };

                    writer.WriteLine("add 2 40");
                    Assert.Equal("42", reader.ReadLine());
                    writer.WriteLine("add x");
                    // int.Parse throws on "x", and the reply is an "Error:" line while the
                    // connection stays open for the next command.
                    Assert.StartsWith("Error:", reader.ReadLine());
                    writer.WriteLine("launch");
                    Assert.Equal("Unknown command: launch", reader.ReadLine());
                    writer.WriteLine("exit");
                    // "exit" makes the server close the connection, so ReadLine returns null.
                    Assert.Null(reader.ReadLine());
                }
            }
            finally
            {
                CommandServer.Stop();
            }
            // Stop also removes the server from the registry.
            Assert.Null(ServiceExtensions.Services[ServiceType.CommandServer]);
        }
    }
}

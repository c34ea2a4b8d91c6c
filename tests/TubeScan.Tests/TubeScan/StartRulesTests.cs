/*
 * Checks two start-up rules: when a reported camera driver version counts as a mismatch with the
 * program's version, and how a directory junction behaves when it is created, replaced and
 * deleted. Both tests call static members only. The junction test works inside a temporary folder,
 * which its using block removes at the end.
 */
using System.IO;
using AuxiliaryFunctions.IO;
using TubeScan.Tests.Helpers;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.TubeScan
{
    public class StartRulesTests
    {
        [Theory]
        [InlineData("4.90.3", false)]
        [InlineData("4.91.0", true)]
        [InlineData("not installed", false)]
        public void OnlyAnInstalledDriverOfAnotherMinorVersionIsAMismatch(string reported, bool mismatch)
        {
            // The rows show the rule. 4.90.3 differs only in its last part and is no mismatch.
            // 4.91.0 differs in the minor part and is one. A text that is no version never counts
            // as a mismatch.
            Assert.Equal(mismatch, nqTubeScanVersion.IsMismatch(reported, nqTubeScanVersion.VersionMismatchCameraDrivers));
        }

        [Fact]
        public void TheSimulatedDriverMatchesTheProgram()
        {
            Assert.Equal("4.90.0", nqTubeScanVersion.IdsDllVersionString);
            // The driver reports 4.90.0 here, which is the program's own version, so the start-up
            // check finds no mismatch.
            Assert.False(nqTubeScanVersion.HasVersionMismatch);
        }

        [Fact]
        public void AJunctionIsReplacedOnlyWithOverwriteAndItsDeleteKeepsTheTarget()
        {
            using (var folder = new TempFolder())
            {
                string orders = Directory.CreateDirectory(Path.Combine(folder.Path, "Orders")).FullName;
                string other = Directory.CreateDirectory(Path.Combine(folder.Path, "Other")).FullName;
                string link = Path.Combine(folder.Path, "PdfComparison");
                File.WriteAllText(Path.Combine(orders, "job.pdf"), "x");

                JunctionPoint.Create(link, orders, false);
                Assert.True(JunctionPoint.Exists(link));
                Assert.Equal(orders, JunctionPoint.GetTarget(link));
                Assert.True(File.Exists(Path.Combine(link, "job.pdf")));
                // Without the overwrite flag, creating a junction where one already exists throws,
                // so an existing link is never silently redirected.
                Assert.Throws<IOException>(() => JunctionPoint.Create(link, other, false));

                JunctionPoint.Create(link, other, true);
                Assert.Equal(other, JunctionPoint.GetTarget(link));

                // Deleting removes only the link. The folder it pointed to keeps its file and is
                // not itself a junction.
                JunctionPoint.Delete(link);
                Assert.False(JunctionPoint.Exists(link));
                Assert.False(Directory.Exists(link));
                Assert.True(File.Exists(Path.Combine(orders, "job.pdf")));
                Assert.False(JunctionPoint.Exists(orders));
            }
        }
    }
}

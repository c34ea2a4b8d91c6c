/*
 * Checks that the folders named by Directories and by nqDirectory derive from one base path. It
 * also checks two file-name helpers: numbering a time-stamped folder whose name is already taken,
 * and replacing characters a file name cannot hold.
 */
using System.IO;
using AuxiliaryFunctions.IO;
using TubeScan.Tests.Helpers;
using TubeSystem;
using Xunit;

namespace TubeScan.Tests.TubeSystem
{
    /// <summary>
    /// The data folders that the windows (AuxiliaryFunctions.IO) and the system (nqDirectory)
    /// name.
    /// </summary>
    [Collection("nqDirectory")]
    public class DirectoriesTests
    {
        [Fact]
        public void BothNamesHaveOneRootAndTheSameFolders()
        {
            using (var folder = new TempFolder())
            {
                try
                {
                    // The base path is static and shared. The finally block sets it back to null
                    // even when an assertion fails, and the collection attribute keeps other tests
                    // that set it from running at the same time.
                    nqDirectory.BasePath = folder.Path;
                    Assert.Equal(folder.Path, Directories.BasePath);
                    Assert.Equal(nqDirectory.pathJobs, Directories.PathJobs);
                    Assert.Equal(nqDirectory.pathRenlatixConfig, Directories.PathConfig);

                    Directory.CreateDirectory(Path.Combine(Directories.PathJobs, "Label A"));
                    // JobDirectories lists each subfolder of the jobs folder by its full path.
                    Assert.Equal(new[] { Path.Combine(Directories.PathJobs, "Label A") }, Directories.JobDirectories);
                }
                finally
                {
                    nqDirectory.BasePath = null;
                }
            }
        }

        [Fact]
        public void ATimeStampedFolderThatExistsGetsANumber()
        {
            using (var folder = new TempFolder())
            {
                // The format text is a quoted literal, so both calls ask for the same name,
                // run_fixed. The second call finds that name taken and gets the suffix _2.
                string first = Directories.CreateDateTimeSubDir(folder.Path, "run_", "'fixed'");
                string second = Directories.CreateDateTimeSubDir(folder.Path, "run_", "'fixed'");

                Assert.Equal(Path.Combine(folder.Path, "run_fixed"), first);
                Assert.Equal(Path.Combine(folder.Path, "run_fixed_2"), second);
                Assert.True(Directory.Exists(second));
            }
        }

        [Fact]
        public void UnsafeCharactersOfAJobNameAreReplaced()
        {
            // Slash and colon are each replaced by an underscore.
            Assert.Equal("A_B_1", Files.MakeSafeFileName("A/B:1"));
        }
    }
}

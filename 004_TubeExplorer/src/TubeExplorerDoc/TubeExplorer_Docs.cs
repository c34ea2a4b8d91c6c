/*
 * Two console examples that open a defect file through nqRollMapExplorer. One saves each entry's
 * reference or defect image as a PNG file. The other lists the entry number, repeat number and
 * processed line of every defect entry. Both wait for Enter before returning.
 */
using System;

namespace TubeExplorerDoc
{
    /// <summary>
    /// Saves one PNG per entry, using the type list from GetEntries to choose which image to save.
    /// </summary>
    public class nqRollMapExplorerImageExample
    {
        public static string rollmapPath = @"C:\NYCAMDebug";
        private const string rollmapName = @"TestDefectFilm.tdf";

        public void Run()
        {
            TubeExplorer.nqRollMapExplorer rollMapDecoder = new TubeExplorer.nqRollMapExplorer(rollmapPath, rollmapName);

            TubeExplorer.nqRollMapExplorer.EntryType[] entryTypes = rollMapDecoder.GetEntries();

            ulong entryNumber = 0;

            // Assumes entries are numbered from 0 in the same order that GetEntries returned them.
            foreach (var entryType in entryTypes)
            {
                rollMapDecoder.GotoAndReadEntry(entryNumber);

                if (entryType == TubeExplorer.nqRollMapExplorer.EntryType.Reference)
                {
                    // The {0,5} format pads the number with spaces, so entry 7 is saved as "
                    // 7_ref.png" in the working directory.
                    rollMapDecoder.CurrentEntry.DefectBitmapReference.Save(String.Format("{0,5}_ref.png", entryNumber));
                }
                else
                {
                    rollMapDecoder.CurrentEntry.DefectBitmapImage.Save(String.Format("{0,5}_def.png", entryNumber));
                }

                entryNumber++;
            }

            Console.WriteLine("Ready: total {0} images written.", entryNumber);
            Console.WriteLine("Press enter to exit.");
            Console.ReadLine();
        }
    }

    /// <summary>
    /// Prints header values for each defect entry.
    /// </summary>
    public class nqRollMapExplorerSimpleExample
    {
        public static string rollmapPath = @"C:\NYCAMDebug";
        private const string rollmapName = @"TestDefectFilm.tdf";

        public void Run()
        {
            TubeExplorer.nqRollMapExplorer rollMapDecoder = new TubeExplorer.nqRollMapExplorer(rollmapPath, rollmapName);

            ulong[] entryNumbers = rollMapDecoder.GetDefectiveEntries();

            foreach (var entryNumber in entryNumbers)
            {
                // The image rendering inside GotoAndReadEntry still runs here, even though only
                // header values are printed.
                rollMapDecoder.GotoAndReadEntry(entryNumber);

                Console.WriteLine("Entry: {0,5}, Repeat Number {1,5}, Line:{2,8}",
                    rollMapDecoder.CurrentEntry.EntryNumber,
                    rollMapDecoder.CurrentEntry.RepeatNumber,
                    rollMapDecoder.CurrentEntry.ProcessedLine);
            }

            Console.WriteLine("Press enter to exit.");
            Console.ReadLine();
        }
    }
}

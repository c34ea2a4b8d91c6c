/*
 * Finds out once, when the type initialises, which SIMD and bit-manipulation instruction sets the
 * processor offers and how many cores it has. It also holds a switch for the AVX2 paths, which
 * cannot be turned on without AVX2 support. If /proc/cpuinfo exists it is parsed; otherwise, on
 * Windows, each feature is queried from kernel32. On any other system every flag stays false. All
 * flags are fixed after construction.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace Brilato.Core
{
    /// <summary>
    /// The processor the program runs on: its instruction sets and cores, read once from the
    /// operating system (Windows: IsProcessorFeaturePresent, where it tells; elsewhere
    /// /proc/cpuinfo), and whether the AVX2 code paths are used.
    /// </summary>
    public class tsProcessor
    {
        /// <summary>
        /// Built during type initialisation. Because the constructor is private, this is the only
        /// instance.
        /// </summary>
        public static tsProcessor Instance { get; } = new tsProcessor();

        private tsProcessor()
        {
            // Environment.ProcessorCount counts logical processors. The same number serves as
            // CpuCores until a physical count is found.
            LogicalCores = Environment.ProcessorCount;
            CpuCores = LogicalCores;
            string[] flags = new string[0];
            if (File.Exists("/proc/cpuinfo"))
            {
                string[] lines = File.ReadAllLines("/proc/cpuinfo");
                // Only the first line that starts with "flags" is read, which is the first
                // processor listed. The text after its colon is split on spaces. If there is no
                // such line, the ?? keeps the empty array.
                flags = lines.Where(l => l.StartsWith("flags")).Select(l => l.Substring(l.IndexOf(':') + 1)).FirstOrDefault()?
                    .Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) ?? flags;
                string cores = lines.FirstOrDefault(l => l.StartsWith("cpu cores"));
                // Takes the number after the colon of the first "cpu cores" line. If that line is
                // missing or its value does not parse, CpuCores stays at the logical count.
                if (cores != null && int.TryParse(cores.Substring(cores.IndexOf(':') + 1).Trim(), out int physical))
                {
                    CpuCores = physical;
                }
                // Contains compares whole tokens of the array, so "sse" does not match "sse2".
                hasMMX = flags.Contains("mmx");
                hasSSE = flags.Contains("sse");
                hasSSE_2 = flags.Contains("sse2");
                // In /proc/cpuinfo, SSE3 is listed as "pni".
                hasSSE_3 = flags.Contains("pni");
                hasSSSE_3 = flags.Contains("ssse3");
                hasSSE_4_1 = flags.Contains("sse4_1");
                hasSSE_4_2 = flags.Contains("sse4_2");
                hasSSE_4_a = flags.Contains("sse4a");
                hasAVX = flags.Contains("avx");
                hasAVX2 = flags.Contains("avx2");
                hasFMA3 = flags.Contains("fma");
                hasBMI1 = flags.Contains("bmi1");
                hasBMI2 = flags.Contains("bmi2");
            }
            else if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                // Only nine features are queried here, so SSE4a, FMA3, BMI1 and BMI2 stay false on
                // Windows.
                hasMMX = IsProcessorFeaturePresent(3);
                hasSSE = IsProcessorFeaturePresent(6);
                hasSSE_2 = IsProcessorFeaturePresent(10);
                hasSSE_3 = IsProcessorFeaturePresent(13);
                hasSSSE_3 = IsProcessorFeaturePresent(36);
                hasSSE_4_1 = IsProcessorFeaturePresent(37);
                hasSSE_4_2 = IsProcessorFeaturePresent(38);
                hasAVX = IsProcessorFeaturePresent(39);
                hasAVX2 = IsProcessorFeaturePresent(40);
            }
            // Assigned after all flags are set, so the setter's AND with hasAVX2 sees the final
            // value.
            useAVX2 = hasAVX2;
        }

        public bool hasMMX { get; }
        public bool hasSSE { get; }
        public bool hasSSE_2 { get; }
        public bool hasSSE_3 { get; }
        public bool hasSSSE_3 { get; }
        public bool hasSSE_4_1 { get; }
        public bool hasSSE_4_2 { get; }
        public bool hasSSE_4_a { get; }
        public bool hasAVX { get; }
        public bool hasAVX2 { get; }
        public bool hasFMA3 { get; }
        public bool hasBMI1 { get; }
        public bool hasBMI2 { get; }

        /// <summary>
        /// The physical count from /proc/cpuinfo when it can be read; otherwise the same as
        /// LogicalCores.
        /// </summary>
        public int CpuCores { get; }
        public int LogicalCores { get; }

        /// <summary>
        /// True: the image processing takes its AVX2 paths; only while the processor has AVX2.
        /// </summary>
        public bool useAVX2
        {
            get { return m_UseAVX2; }
            // Setting true on a processor without AVX2 stores false, so reading useAVX2 afterwards
            // tells whether the AVX2 paths are actually taken.
            set { m_UseAVX2 = value && hasAVX2; }
        }

        private bool m_UseAVX2;

        [DllImport("kernel32.dll")]
        private static extern bool IsProcessorFeaturePresent(uint processorFeature);
    }
}

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Controls;
using System.Xml.Serialization;

using NLog;

using TubePDFHistory;

using TubeSystem;
using TubeSystem.Objects.Orders;

namespace TubeWpfControls.Workflow
{
    /// <summary>
    /// A grid of the rolls of the order with their inspected and net counters, and the order's
    /// net totals. The rolls are kept per job in the job's folder (<see cref="Store"/>,
    /// <see cref="ReloadOrderData"/>).
    /// </summary>
    public partial class WPFOrderNetCountersControl : UserControl
    {
        private static readonly Logger log = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Name of the file, in the job's folder, that holds the rolls.
        /// </summary>
        private const string StorageFileName = "OrderNetCounters.xml";

        private static readonly XmlSerializer s_Serializer = new XmlSerializer(typeof(List<OrderRollNetCounters>));

        private readonly ObservableCollection<OrderRollNetCounters> m_Rolls = new ObservableCollection<OrderRollNetCounters>();

        public WPFOrderNetCountersControl()
        {
            InitializeComponent();
            DataGridRolls.ItemsSource = m_Rolls;
            UpdateTotalsText();
        }

        /// <summary>
        /// Net labels of all rolls of the order.
        /// </summary>
        public long TotalNettoLabels
        {
            get { return m_Rolls.Sum(r => r.NettoLabels); }
        }

        /// <summary>
        /// Net repeats of all rolls of the order.
        /// </summary>
        public int TotalNettoRepeats
        {
            get { return m_Rolls.Sum(r => r.NettoRepeats); }
        }

        /// <summary>
        /// Adds the roll with no counts yet; a roll of the same number already listed only takes
        /// the new roll ID. With select set, the roll's row is selected and scrolled into view.
        /// </summary>
        public void AddRoll(RollTicket roll, bool select)
        {
            if (roll == null)
                throw new ArgumentNullException(nameof(roll));

            OrderRollNetCounters row = FindOrAddRoll(roll.RollNumber);
            row.RollID = roll.RollID;

            if (select)
            {
                DataGridRolls.SelectedItem = row;
                DataGridRolls.ScrollIntoView(row);
            }
            UpdateTotalsText();
        }

        /// <summary>
        /// Takes the counters of a roll from its defect history. Repeats and labels that were not
        /// inspected count as defective when inspectionOffAsDefect is set.
        /// </summary>
        /// <param name="rollDefectHistory">The defect history of the roll.</param>
        /// <param name="rollNumber">Number of the roll within the order; a roll not listed yet is
        /// added.</param>
        /// <param name="activeLanes">Number of lanes inspected (lanes 0 to activeLanes - 1).</param>
        /// <param name="inspectionOffAsDefect">Count not inspected labels as defective.</param>
        public void UpdateRollInspectionCounters(PdfRollDefectHistory rollDefectHistory, int rollNumber, int activeLanes, bool inspectionOffAsDefect)
        {
            if (rollDefectHistory == null)
                throw new ArgumentNullException(nameof(rollDefectHistory));

            long nettoLabels = rollDefectHistory.GoodLabelCounterTotal;
            int nettoRepeats = rollDefectHistory.GoodRepeatCounterTotal;

            if (inspectionOffAsDefect)
            {
                CountInspectionOff(rollDefectHistory, Math.Max(0, activeLanes), out long offLabels, out int offRepeats);
                nettoLabels -= offLabels;
                nettoRepeats -= offRepeats;
            }

            OrderRollNetCounters row = FindOrAddRoll(rollNumber);
            row.Repeats = rollDefectHistory.RepeatCounterTotal;
            row.Labels = rollDefectHistory.LabelCounterTotal;
            row.NettoRepeats = Math.Max(0, nettoRepeats);
            row.NettoLabels = Math.Max(0, nettoLabels);
            UpdateTotalsText();
        }

        /// <summary>
        /// Starts an empty order for the job: every roll is removed. Nothing is stored.
        /// </summary>
        public void ResetOrderData(string newJobName)
        {
            m_Rolls.Clear();
            UpdateTotalsText();
            log.Info("Net counters reset for job '{0}'", newJobName);
        }

        /// <summary>
        /// Replaces the rolls by those stored for the job.
        /// </summary>
        /// <returns>0 when the rolls were read, 1 when nothing is stored for the job (the list is
        /// then empty), 2 when the stored file could not be read (the list is left as it
        /// was).</returns>
        public int ReloadOrderData(string newJobName)
        {
            string file = GetStorageFile(newJobName);
            if (!File.Exists(file))
            {
                m_Rolls.Clear();
                UpdateTotalsText();
                return 1;
            }

            List<OrderRollNetCounters> rolls;
            try
            {
                using (var stream = File.OpenRead(file))
                {
                    rolls = (List<OrderRollNetCounters>)s_Serializer.Deserialize(stream);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                log.Error(ex, "Could not read the net counters of job '{0}' from {1}", newJobName, file);
                return 2;
            }

            m_Rolls.Clear();
            foreach (OrderRollNetCounters roll in rolls.OrderBy(r => r.RollNumber))
            {
                m_Rolls.Add(roll);
            }
            UpdateTotalsText();
            return 0;
        }

        /// <summary>
        /// Writes the rolls as XML into the job's folder, which is created when missing. A failure
        /// is logged.
        /// </summary>
        public void Store(string jobName)
        {
            string file = GetStorageFile(jobName);
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                using (var stream = File.Create(file))
                {
                    s_Serializer.Serialize(stream, m_Rolls.ToList());
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is InvalidOperationException)
            {
                log.Error(ex, "Could not store the net counters of job '{0}' to {1}", jobName, file);
            }
        }

        /// <summary>
        /// The file in the job's folder; without a job name the folder of "no job".
        /// </summary>
        private static string GetStorageFile(string jobName)
        {
            string folder = string.IsNullOrWhiteSpace(jobName) ? nqDirectory.noJob_subdir : jobName;
            return Path.Combine(nqDirectory.pathJobs, folder, StorageFileName);
        }

        private OrderRollNetCounters FindOrAddRoll(int rollNumber)
        {
            OrderRollNetCounters row = m_Rolls.FirstOrDefault(r => r.RollNumber == rollNumber);
            if (row == null)
            {
                row = new OrderRollNetCounters { RollNumber = rollNumber };

                // The rows stay sorted by roll number.
                int index = 0;
                while (index < m_Rolls.Count && m_Rolls[index].RollNumber < rollNumber)
                    index++;
                m_Rolls.Insert(index, row);
            }
            return row;
        }

        /// <summary>
        /// Counts the not inspected labels of the lanes, and the repeats that hold such a label
        /// but no defect (repeats with a defect are already counted as defective).
        /// </summary>
        private static void CountInspectionOff(PdfRollDefectHistory history, int activeLanes, out long offLabels, out int offRepeats)
        {
            offLabels = 0;
            offRepeats = 0;

            int repeats = history.RepeatCounterTotal;
            if (repeats <= 0 || history.LabelLineCounter <= 0)
                return;

            int linesPerRepeat = Math.Max(1, history.LabelLineCounter / repeats);
            var repeatsWithOff = new HashSet<int>();

            for (int lane = 0; lane < activeLanes; lane++)
            {
                foreach (PdfRollDefectHistory.RollDefectInterval interval in history.GetRollDefectIntervals(PdfRollDefectHistory.RollDefectTypes.InspectionDisabled, lane))
                {
                    offLabels += interval.Length;
                    for (int repeat = interval.Start / linesPerRepeat; repeat <= interval.Stop / linesPerRepeat && repeat < repeats; repeat++)
                    {
                        repeatsWithOff.Add(repeat);
                    }
                }
            }

            foreach (int repeat in repeatsWithOff)
            {
                if (!HasDefect(history, repeat * linesPerRepeat, linesPerRepeat, activeLanes))
                    offRepeats++;
            }
        }

        private static bool HasDefect(PdfRollDefectHistory history, int firstLine, int lineCount, int activeLanes)
        {
            for (int line = firstLine; line < firstLine + lineCount; line++)
            {
                for (int lane = 0; lane < activeLanes; lane++)
                {
                    if (history.Get(line, lane) == PdfRollDefectHistory.RollDefectTypes.Defect)
                        return true;
                }
            }
            return false;
        }

        private void UpdateTotalsText()
        {
            TextTotals.Text = string.Format("Net labels: {0}   Net repeats: {1}", TotalNettoLabels, TotalNettoRepeats);
        }
    }
}

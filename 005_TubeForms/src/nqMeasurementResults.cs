/*
 * Shows one result line per measurement zone and a six-row defect history for the running
 * inspection. A timer tick drives all updates. On each tick it clears the history if requested,
 * pops new defect records from DistanceMonitoring into the bound grid and the parallel metaData
 * array, refreshes the repeat labels and rewrites each zone line. Zone lines come from live
 * measurement settings, or from offlineResults when Offline is set, which SetOfflineResultEntry
 * fills. The form is resized and the list repainted only when some line's text or error state
 * changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Brilato.Core.DistanceMonitoring;
using JalbeNix.ServiceRegistry;
using TubeContracts.Enums;
using TubeContracts.Configuration;
using JalbeNix.ServiceRegistry.ServiceContracts;
using TubeContracts.Inspection.Features.Measurement;
using JalbeNix.Extensions;
using TubeWpfControls;


namespace TubeForms
{
    public partial class nqMeasurementResults : nqForm
    {
        #region Members

        private const int InitialHeight = 768;
        private const int MinHeight = 536;
        /// <summary>
        /// Added together with a further 43 pixels in SetHeight to the space the zone lines need.
        /// </summary>
        private const int VerticalResultMargin = 61;

        private nqWinFormIconizer iconizer;
        private bool offline;
        /// <summary>
        /// Pre-filled in the constructor with one entry per allowed zone, so SetOfflineResultEntry
        /// and the tick can index it by zone position.
        /// </summary>
        private List<MeasurementData> offlineResults = new List<MeasurementData>();
        /// <summary>
        /// Set by ClearHistory and consumed by the next timer tick, so the grid is only cleared
        /// from the tick handler.
        /// </summary>
        private bool m_clearHistory;

        private SortableBindingList<DefectHistoryEntry> defectHistoryBindingList = new SortableBindingList<DefectHistoryEntry>();

        /// <summary>
        /// Receives records popped from the defect history; its length caps each tick at six
        /// records.
        /// </summary>
        private DefectHistoryElement[] poppedDefectHistory = new DefectHistoryElement[6];

        /// <summary>
        /// Six slots, one per history row, filled by AddMetaData and passed whole to the metadata
        /// window on a grid click.
        /// </summary>
        private DistanceMonitoringMetaData[] metaData = new DistanceMonitoringMetaData[6];

        /// <summary>
        /// Indexed by the zone's Orientation cast to int, so only values 0 and 1 have an arrow.
        /// </summary>
        private string[] orientationString = new string[] { "↕", "↔" };

        private MeasurementMetaDataWindow m_MeasurementResultsWindow = new MeasurementMetaDataWindow();

        /// <summary>
        /// Starts at -1 so the first CheckItemHeight call always applies a font and item height.
        /// </summary>
        private int previousNumberOfZones = -1;

        /// <summary>
        /// Metric until the user IO settings raise a change; only strings formatted after that use
        /// the new unit.
        /// </summary>
        private bool m_Metric = true;

        private readonly IRollCounterReadService m_RollCounter = ServiceExtensions.Services[ServiceType.RollCounter] as IRollCounterReadService;
        private readonly IUserIOSettings m_UserIOSettings = ServiceExtensions.Settings[SettingsType.UserIO] as IUserIOSettings;
        private readonly MeasurementSettings m_MeasurementSettings = ServiceExtensions.Settings[SettingsType.Measurement] as MeasurementSettings;

        #endregion

        #region Construction

        public nqMeasurementResults(int iconLeft, int iconTop, int iconHeight)
        {
            InitializeComponent();
            // Set after InitializeComponent so it overrides the size applied from resources.
            this.Height = InitialHeight;

            iconizer = new nqWinFormIconizer(this, new Point(iconLeft, iconTop), iconHeight);

            var dmSettings = ServiceExtensions.Settings[SettingsType.DistanceMonitoring] as IDistanceMonitoringSettings;
            // Offline entries carry one-based Ids 1..MaximumNumberOfZonesAllowed, matching zone.Id
            // - 1 indexing in the tick.
            for (int i = 0; i < dmSettings.MaximumNumberOfZonesAllowed; i++) offlineResults.Add(new MeasurementData() { Id = i + 1 });

            for (int i = 0; i < 6; i++) { metaData[i] = new DistanceMonitoringMetaData(); }

            // Binding generates the grid columns from DefectHistoryEntry's Repeat, ID and Result,
            // which the Shown handler then styles by position.
            dataGridView_DefectHistory.DataSource = defectHistoryBindingList;

            m_UserIOSettings.PropertyChanged += OnStringFormattingSettingsChanged;
        }


        public void ClearHistory()
        {
            m_clearHistory = true;
        }


        /// <summary>
        /// Detaches from the settings event before the base disposal, so the settings object stops
        /// calling into this form.
        /// </summary>
        public void Dispose()
        {
            m_UserIOSettings.PropertyChanged -= OnStringFormattingSettingsChanged;

            base.Dispose();
        }

        ~nqMeasurementResults()
        {
            m_UserIOSettings.PropertyChanged -= OnStringFormattingSettingsChanged;

        }


        private void OnStringFormattingSettingsChanged(object sender, PropertyChangedEventArgs e)
        {
            m_Metric = m_UserIOSettings.Metric;
        }

        #endregion

        #region Properties

        public bool Offline
        {
            get { return offline; }
            set
            {
                offline = value;
                // Turning offline on makes the form visible; turning it off leaves visibility as
                // it is.
                if (offline) this.Visible = true;
            }
        }

        public bool HideDefects { get; set; }

        public int MeasurementDefectCount { get; set; }

        public int CurrentRepeat { get; set; }

        public int OfflineRepeat { get; set; }

        #endregion

        #region Methods

        public new void Enable(Form owner)
        {
            Show(owner);
        }

        public void Disable()
        {
            // While HideDefects is set and not offline, the tick blanks every zone line.
            HideDefects = true;
            Hide();
            iconizer.Hide();
        }

        protected override bool CanClose()
        {
            return false;
        }

        public void Reset()
        {
            dataGridView_DefectHistory.Rows.Clear();
        }

        /// <summary>
        /// index is a zero-based zone position below MaximumNumberOfZonesAllowed; repeatIndex is
        /// zero-based and stored one-based.
        /// </summary>
        public void SetOfflineResultEntry(int index, int errorCode, double resultInMillimeter, int repeatIndex)
        {
            OfflineRepeat = repeatIndex + 1;
            // A positive errorCode marks the entry failed, and zero formats a success string; for
            // example errorCode 0 with 1.25 mm gives a success display in the current unit.
            offlineResults[index].SetResult(errorCode > 0, MeasurementResult.ToDisplayString(errorCode == 0,
                                                                                             (MeasurementFailure)
                                                                                             errorCode,
                                                                                             resultInMillimeter, m_Metric, false));

        }

        #endregion

        #region Event handling

        private void timer_UpdateList_Tick(object sender, EventArgs e)
        {
            if (m_clearHistory)
            {
                m_clearHistory = false;
                Reset();
            }

            // Both checks below skip the rest of the tick when no zones are configured, leaving
            // the display unchanged.
            var zoneCollection = m_MeasurementSettings.MeasurementZones;

            if (zoneCollection == null) return;
            if (zoneCollection.Count <= 0) return;

            UpdateDefectHistory();

            label_DefectiveRepeatsValue.Text = MeasurementDefectCount.ToString();
            // Offline shows the repeat from the last offline entry, otherwise the externally set
            // CurrentRepeat.
            int repeatCount = Offline ? OfflineRepeat : CurrentRepeat;

            label_RepeatValue.Text = repeatCount.ToString();

            CheckItems(zoneCollection);
            var measurementZones = m_MeasurementSettings.MeasurementZones;
            // In offline mode zone i's result comes from offlineResults[i], while its Id and
            // orientation still come from the configured zone.
            var zones = Offline ? offlineResults : m_MeasurementSettings.MeasurementZones; //results, not actual zones!

            bool sizeChanged = false;
            for (int i = 0, n = measurementZones.Count; i < n; ++i)
            {
                var zone = measurementZones[i];
                var result = zones[i];
                var index = zone.Id - 1;
                // A zone Id beyond the list item count stops the loop, so later zones are not
                // drawn this tick.
                if (index >= listBox_MeasurementResults.Items.Count) break;

                bool previousErrorValue;
                ItemObject item = listBox_MeasurementResults.Items[index] as ItemObject;
                if (HideDefects && !Offline)
                {
                    item.DisplayString = string.Empty;
                    item.IsError = false;
                }
                else
                {
                    // A line reads like "03 |↕| result": the Id padded to two digits, the
                    // orientation arrow, then the result text.
                    var itemInfo = string.Format("{0} |{1}| {2}", zone.Id.ToString("D2"), orientationString[(int)zone.Orientation], result.GetResult(out previousErrorValue));
                    // A zone stays red if it fails now or GetResult reports an earlier error
                    // through previousErrorValue.
                    bool zoneResolvedError = result.Failed || previousErrorValue;

                    // Despite its name, sizeChanged flags any change of text or error state; it
                    // triggers both the resize and the repaint.
                    if (item.DisplayString != itemInfo || item.IsError != zoneResolvedError) sizeChanged = true;

                    item.DisplayString = itemInfo;
                    item.IsError = zoneResolvedError;
                }
            }

            if (!sizeChanged) return;

            SetHeight(zoneCollection.Count);
            listBox_MeasurementResults.Refresh();
        }


        private void UpdateDefectHistory()
        {
            // Pops at most six records; count is how many of the buffer's leading slots are valid
            // this tick.
            int count = DistanceMonitoring.Instance.DefectHistory.TryPopRange(poppedDefectHistory);
            for (int index = count - 1; index >= 0; --index)
            {
                var current = poppedDefectHistory[index];

                // With an empty grid, a record whose repeat is above the roll counter's current
                // repeat is skipped.
                if (dataGridView_DefectHistory.Rows.Count == 0 && m_RollCounter.RepeatCount < current.Repeat) //Device was restarted and history was not cleared.
                    continue;

                // Formatted as a failure, since every history record is a defect.
                var result = MeasurementResult.ToDisplayString(false, current.ErrorCode, current.Result, m_Metric, current.IsAbsolute);

                var pos = AddHistoryElement(current.Repeat, current.ZoneId, result);
                AddMetaData(pos, current);
            }
        }

        private void AddMetaData(int index , DefectHistoryElement current)
        {
            if(index < 0)return;
            // Changes the popped record itself, leaving its offset as the difference from the
            // partner's offset before storing it.
            current.IconBasedResultData.TotalOffsetInMillimeter -= current.IconBasedResultDataOfPartner.TotalOffsetInMillimeter;
            var m = metaData[index];
            m.Repeat = current.Repeat;
            m.ZoneID = current.ZoneId;
            m.Result = current.IconBasedResultData;
            m.PartnerResult = current.IconBasedResultDataOfPartner;
            // Reorders the six slots by DistanceMonitoringMetaData's own comparison after each
            // insert.
            Array.Sort(metaData);
        }

        #endregion

        #region Private Methods
    
        private void CheckItemHeight(int numberOfZones)
        {
            if (numberOfZones == previousNumberOfZones) return;

            // Below 25 zones lines are 24 pixels high in 12 pt; from 25 on they are 12 pixels in
            // 10 pt.
            if (numberOfZones < 25)
            {
                listBox_MeasurementResults.ItemHeight = 24;
                listBox_MeasurementResults.Font = new Font("Lucida Sans Unicode", 12f, FontStyle.Regular);
                listBox_MeasurementResults.ForeColor = Color.FromArgb(36, 109, 183);
            }
            else
            {
                listBox_MeasurementResults.ItemHeight = 12;
                listBox_MeasurementResults.Font = new Font("Lucida Sans Unicode", 10f, FontStyle.Regular);
                listBox_MeasurementResults.ForeColor = Color.FromArgb(36, 109, 183);
            }
            previousNumberOfZones = numberOfZones;
        }

        private void SetHeight(int numberOfZones)
        {
            CheckItemHeight(numberOfZones);

            int prevHeight = Height;
            // Clamped to 536..707; for example 20 zones at 24 pixels give 480 + 61 + 43 = 584,
            // while 10 zones give 344 and are raised to 536.
            int newHeight = Math.Max(MinHeight, Math.Min(707, numberOfZones * listBox_MeasurementResults.ItemHeight + VerticalResultMargin + 43));
            if (prevHeight != newHeight)
                this.Height = newHeight;

        }

        private void CheckItems(List<MeasurementData> zones)
        {
            // Items are rebuilt only when the zone count changes; new items stay blank until the
            // loop in the same tick fills them.
            if (zones.Count == listBox_MeasurementResults.Items.Count) return;

            listBox_MeasurementResults.Items.Clear();
            zones.ForEach(x => listBox_MeasurementResults.Items.Add(new ItemObject()));

        }
   
        #endregion
        private class ItemObject
        {
            public string DisplayString { get; set; }
            public bool IsError { get; set; }
        }

        private void listBox_MeasurementResults_DrawItem(object sender, DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = e.Bounds;

            // Index is -1 when the list has no items, in which case nothing is drawn.
            if (e.Index >= 0)
            {
                var item = (sender as ListBox).Items[e.Index] as ItemObject;
                if (item.IsError)
                {
                    // Error lines get a red background with white text; other lines are drawn in
                    // black without painting a background.
                    g.FillRectangle(Brushes.Red, r);
                    g.DrawString(item.DisplayString, this.listBox_MeasurementResults.Font, Brushes.White, r.X, r.Top);
                }
                else
                {
                    g.DrawString(item.DisplayString, this.listBox_MeasurementResults.Font, Brushes.Black, r.X, r.Top);
                }
            }
        }

        private void nqMeasurementResults_Shown(object sender, EventArgs e)
        {
            DataGridViewColumn col0 = dataGridView_DefectHistory.Columns[0];        //Repeat
            DataGridViewColumn col1 = dataGridView_DefectHistory.Columns[1];        //Id
            DataGridViewColumn col2 = dataGridView_DefectHistory.Columns[2];        //Result

            // Auto-sizing is switched off while widths are set, then switched to AllCells, which
            // sizes columns to their content without going below the minimum widths set here.
            col0.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
            col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;

            col0.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col0.HeaderText = "#";
            col0.MinimumWidth = 36;
            col0.Width = 36;

            col1.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Shows zone Ids with two digits, so 3 appears as 03.
            col1.DefaultCellStyle.Format = "00";
            col1.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col1.HeaderText = "ID";
            col1.MinimumWidth = 28;
            col1.Width = 28;

            col2.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            col2.HeaderCell.Style.Alignment = DataGridViewContentAlignment.MiddleCenter;
            col2.MinimumWidth = 136;
            col2.Width = 136;

            col0.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
            col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
        }

        private int AddHistoryElement(int repeat, int zoneId, string result )
        {
            // Until six entries exist, new records are appended; the returned index is the new
            // entry's list position.
            if (defectHistoryBindingList.Count < 6)
            {
                defectHistoryBindingList.Add(new DefectHistoryEntry { Repeat = repeat, ID = zoneId, Result = result });
                // Sorting on the repeat column in descending order keeps the highest repeat at the
                // top.
                dataGridView_DefectHistory.Sort(dataGridView_DefectHistory.Columns[0], ListSortDirection.Descending);
                return defectHistoryBindingList.Count - 1;
            }

            // When full, the entry with the lowest repeat is overwritten in place, and its index
            // is returned for the metadata slot.
            int oldestRepeatIndex = GetOldestRepeatIndex();
            defectHistoryBindingList[oldestRepeatIndex].Repeat = repeat;
            defectHistoryBindingList[oldestRepeatIndex].ID = zoneId;
            defectHistoryBindingList[oldestRepeatIndex].Result = result;

            dataGridView_DefectHistory.Sort(dataGridView_DefectHistory.Columns[0], ListSortDirection.Descending);
            return oldestRepeatIndex ;
        }

        private int GetOldestRepeatIndex()
        {
            int min = Int32.MaxValue;
            int res = 0;

            // Strict comparison keeps the first of equal repeats; for repeats 7, 3, 9, 3, 5, 8 the
            // result is index 1.
            for (int index = 0; index < 6; index++)
            {
                if (defectHistoryBindingList[index].Repeat < min)
                {
                    min = defectHistoryBindingList[index].Repeat;
                    res = index;
                }
            }
            return res;
        }


        private void dataGridView_DefectHistory_SelectionChanged(object sender, EventArgs e)
        {
            // Selection is cleared on every change, so no history cell stays highlighted.
            dataGridView_DefectHistory.ClearSelection();
        }

        private void dataGridView_DefectHistory_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // Any cell click opens the metadata window with all six slots, whatever row was
            // clicked.
            m_MeasurementResultsWindow.ShowResults(metaData);
        }


        private void button_Reset_Click(object sender, EventArgs e)
        {
            Reset();
        }
    }
}

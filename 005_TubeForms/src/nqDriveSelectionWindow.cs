/*
 * Lets the user pick a drive in a modal list and then read its root path from DriveName. On Load,
 * a WMI query walks disk drive, then partition, then logical disk, keeping drives whose media type
 * mentions External or Removable. If anything in that walk throws, it falls back to
 * DriveInfo.GetDrives, minus the hidden names and CD-ROM drives. Each entry is a Volume whose
 * ToString supplies the list text. OK is enabled only while an item is selected, and the OK and
 * Cancel buttons close the dialog with their DialogResult.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using TubeResources;

namespace TubeForms
{
    public partial class nqDriveSelectionWindow : Form
    {
        /// <summary>
        /// Compared against DriveInfo.Name, which has the form "C:\". This filter is applied only
        /// in the fallback path, not to WMI results.
        /// </summary>
        private string[] drivesToHide = new string[] { @"C:\" };

        /// <summary>
        /// Read this only after OK, which is enabled only while an item is selected. With no
        /// selection the cast yields null.
        /// </summary>
        public string DriveName
        {
            get
            {
                return ((Volume)touchScrollListBox_Drives.SelectedItem).AssignedLetter;
            }
        }

        public nqDriveSelectionWindow()
        {
            InitializeComponent();
        }

        private void nqDriveSelectionWindow_Load(object sender, EventArgs e)
        {
            var volumes = new List<Volume>();
            // Volumes added before a WMI exception stay in the list, and the fallback appends its
            // own entries after them.
            try
            {
                foreach (var volume in Win32DiskDriveQuery())
                {
                    volumes.Add(volume);
                }
            }
            catch (Exception)
            {
                foreach (var drive in System.IO.DriveInfo
                    .GetDrives().ToList()
                    .Where(x => !drivesToHide.Contains(x.Name) && x.DriveType != System.IO.DriveType.CDRom).ToList()
                    )
                {
                    // Drive types other than Removable and Fixed, such as Network or Ram, keep the
                    // Unknown media type.
                    var mediaType = DriveMediaType.Unknown;
                    switch (drive.DriveType)
                    {
                        case System.IO.DriveType.Removable:
                            mediaType = DriveMediaType.FDD_USB;
                            break;

                        case System.IO.DriveType.Fixed:
                            mediaType = DriveMediaType.HDD;
                            break;
                    }

                    // VolumeLabel is read only when IsReady is true, because reading it on a drive
                    // that is not ready throws. Such drives get an empty label.
                    var volume = new Volume(drive.IsReady ? drive.VolumeLabel : string.Empty, drive.Name, mediaType);

                    volumes.Add(volume);
                }
            }

            touchScrollListBox_Drives.Items.Clear();
            touchScrollListBox_Drives.Items.AddRange(volumes.ToArray());
            // The list was just refilled with no selection, so OK starts disabled.
            button_OK.Enabled = (touchScrollListBox_Drives.SelectedIndex >= 0);
        }

        private static List<Volume> Win32DiskDriveQuery()
        {
            var result = new List<Volume>();
            var win32DiskDrive = new ManagementObjectSearcher("select * from Win32_DiskDrive");

            foreach (ManagementObject item in win32DiskDrive.Get())
            {
                // Matches by substring on the Win32_DiskDrive media type text, so any wording
                // containing External or Removable qualifies.
                var mediaType = item.Properties["MediaType"].Value.ToString();
                if (mediaType.Contains("External") || mediaType.Contains("Removable"))
                {
                    var deviceId = item.Properties["DeviceId"].Value;

                    // Doubled braces emit literal braces around the object's relative path, as the
                    // WQL associators syntax requires.
                    var win32DiskPartition = new ManagementObjectSearcher(string.Format("associators of {{{0}}} where AssocClass = Win32_DiskDriveToDiskPartition", item.Path.RelativePath));

                    foreach (ManagementObject el in win32DiskPartition.Get())
                    {
                        var logicalDisk = new ManagementObjectSearcher(string.Format("associators of {{{0}}} where AssocClass = Win32_LogicalDiskToPartition", el.Path.RelativePath));

                        foreach (ManagementObject obj in logicalDisk.Get())
                        {
                            var volumeName = obj.Properties["VolumeName"].Value.ToString();
                            var assignedLetter = obj.Properties["Name"].Value.ToString();

                            // This is the numeric media type of the logical disk. The code maps 0
                            // to FDD_USB and 12 to HDD_USBExternal; any other code stays Unknown.
                            var dmt = Convert.ToUInt32(obj.Properties["MediaType"].Value);

                            var dtype = DriveMediaType.Unknown;
                            switch (dmt)
                            {
                                case 0:
                                    dtype = DriveMediaType.FDD_USB;
                                    break;

                                case 12:
                                    dtype = DriveMediaType.HDD_USBExternal;
                                    break;
                            }

                            result.Add(new Volume(volumeName, assignedLetter, dtype));
                        }
                    }
                }
            }

            return result;
        }

        private enum DriveMediaType
        {
            Unknown,
            FDD_USB,
            HDD_USBExternal,
            HDD
        }

        private class Volume
        {
            private string m_AssignedLetter;
            private DriveMediaType m_MediaType;

            public Volume(string label, string assignedLetter, DriveMediaType mediaType)
            {
                Label = label;
                AssignedLetter = assignedLetter;
                m_MediaType = mediaType;
            }

            public string Label { get; private set; }

            /// <summary>
            /// Returns localized text from UserMessages. Unknown and any unmapped value share the
            /// USB_UNKNOWNTYPE text.
            /// </summary>
            public string MediaType
            {
                get
                {
                    switch (m_MediaType)
                    {
                        case DriveMediaType.FDD_USB:
                            return UserMessages.USB_FDD;
                        case DriveMediaType.HDD_USBExternal:
                            return UserMessages.USB_HDD;
                        case DriveMediaType.HDD:
                            return UserMessages.HDD;
                        case DriveMediaType.Unknown:
                        default:
                            return UserMessages.USB_UNKNOWNTYPE;
                    }
                }
            }

            public string AssignedLetter
            {
                get => m_AssignedLetter;
                // Normalizes the value to a trimmed root path: " E: " becomes "E:\", while "F:\"
                // stays unchanged. Null or whitespace input is ignored, leaving the field null for
                // a new Volume.
                private set
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        var assignedLetter = value.Trim();
                        if (!assignedLetter.EndsWith(@"\"))
                        {
                            assignedLetter += @"\";
                        }

                        m_AssignedLetter = assignedLetter;
                    }
                }
            }

            public override string ToString()
            {
                // For label "BACKUP" and letter "E:", this produces "BACKUP (E:\, " followed by
                // the media-type text and ")".
                return Label + " (" + AssignedLetter + ", " + MediaType + ")";
            }
        }

        private void touchScrollListBox_Drives_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps the OK button in step with the selection, so DriveName is reached only with an
            // item selected.
            button_OK.Enabled = (touchScrollListBox_Drives.SelectedIndex >= 0);
        }
    }
}

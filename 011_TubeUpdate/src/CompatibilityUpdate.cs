/*
 * Static entry point for the settings compatibility check. Check builds a CompatibilityInfo and
 * stores it in a static field that ApplyUpdates and RemoveJobs read later, so Check must run
 * first. An Incompatible state asks the user to confirm, and an Unknown state shows the result
 * dialog and returns Rejected. Ignore and Compatible fall through to NotRequired without showing a
 * dialog.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NLog;
using TubeSystem;

namespace TubeUpdate
{
    public static class CompatibilityUpdate
    {
        private static Logger log = LogManager.GetCurrentClassLogger();

        private static CompatibilityInfo Info;

        public static UpdateIntention Check(string newJobName, string jobName)
        {
            // The first argument becomes the directory that CompatibilityInfo inspects, and the
            // second becomes its job name.
            Info = new CompatibilityInfo(newJobName, jobName);
            UpdateIntention result = UpdateIntention.NotRequired;
            switch (Info.State)
            {
                case SettingsCompatibilityState.Incompatible:
                    result = UserInteraction();
                    break;
                case SettingsCompatibilityState.Unknown:
                    ShowUpdateStateInfo();
                    result = UpdateIntention.Rejected;
                    break;
            }

            return result;
        }

        public static void ApplyUpdates()
        {
            // ApplyUpdates ends by re-checking the state, so the dialog that follows shows whether
            // the update succeeded.
            UpdatePool.ApplyUpdates(Info);
            ShowUpdateStateInfo();
        }

        public static void RemoveJobs()
        {
            try
            {
                if (Directory.Exists(nqDirectory.pathJobs) && Directory.EnumerateFileSystemEntries(nqDirectory.pathJobs).Any())
                {
                    Directory.CreateDirectory(nqDirectory.pathBackup);
                    // The folder is named after the jobs subfolder plus the pre-update version,
                    // for example "<jobs>.6.0.0". If that exists, "_1", "_2" and so on are tried
                    // in turn until a free name is found.
                    string backupPath = $"{Path.Combine(nqDirectory.pathBackup, nqDirectory.pathJobs_subdir)}.{Info.VersionInitially}";
                    int suffix = 1;
                    while (Directory.Exists(backupPath))
                    {
                        backupPath = $"{Path.Combine(nqDirectory.pathBackup, nqDirectory.pathJobs_subdir)}.{Info.VersionInitially}_{suffix}";
                        suffix++;
                    }

                    Directory.Move(nqDirectory.pathJobs, backupPath);
                    // Leaves an empty jobs directory in place of the moved one.
                    Directory.CreateDirectory(nqDirectory.pathJobs);
                }
            }
            catch (Exception exception)
            {
                // Failures are only logged. Depending on where the failure happened, the jobs
                // directory may still be in place.
                log.Warn(exception, "Couldn't move {0} to {1}", nqDirectory.pathJobs, nqDirectory.pathBackup);
            }
        }

        private static UpdateIntention UserInteraction()
        {
            using (IncompatibleForm incompatibleForm = new IncompatibleForm(Info))
            {
                log.Info("TubeScan configuration is not compatible with this version. Update required.");
                // Only the upgrade button's OK counts as Confirmed. Cancel or closing the window
                // gives Rejected.
                return (incompatibleForm.ShowDialog() == DialogResult.OK) ? UpdateIntention.Confirmed : UpdateIntention.Rejected;
            }
        }

        private static void ShowUpdateStateInfo()
        {
            using (UpdateStateInfoForm updateStateInfoForm = new UpdateStateInfoForm(Info))
            {
                updateStateInfoForm.ShowDialog();
            }
        }
    }
}

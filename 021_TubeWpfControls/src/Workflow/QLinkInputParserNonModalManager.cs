/*
 * Opens a non-modal parser window in Parse mode, using the stored barcode configuration, and
 * applies its results to production state. Each ShowNonModal call records which fields may be
 * taken over. The first results reported by the window update roll, article and order in that
 * order, then reset the flags to None, so later edits change nothing until ShowNonModal is called
 * again.
 */
using System.Windows;
using Brilato.Core;
using Brilato.Core.SystemSettings.QLink;
using JalbeNix.ServiceRegistry;
using JalbeNix.ServiceRegistry.ServiceContracts;
using System.Collections.Generic;
using System;
using System.Linq;

namespace TubeWpfControls.Workflow
{
    public class QLinkInputParserNonModalManager
    {
        private QLinkBarcodeInformationFlags m_InfoFlags;
        private QLinkInputParserWindow m_QLinkInputParserWindow;

        public void ShowNonModal(bool show, QLinkBarcodeInformationFlags flags)
        {
            var qlinkConfiguration = ServiceExtensions.Settings[SettingsType.QLinkConfiguration] as QLinkConfiguration;
            // Nothing happens when show is false, the configuration is missing, or barcode use is
            // off.
            if (show && qlinkConfiguration != null && qlinkConfiguration.UseBarcode)
            {
                m_InfoFlags = flags;

                // Any visible previous window is closed, so at most one window created here stays
                // open.
                if (m_QLinkInputParserWindow != null && m_QLinkInputParserWindow.IsVisible)
                {
                    m_QLinkInputParserWindow.Close();
                }

                m_QLinkInputParserWindow = new QLinkInputParserWindow(
                    qlinkConfiguration.InputExpression,
                    qlinkConfiguration.NamedCaptureGroups,
                    QLinkExpressionInputMode.Parse);
                m_QLinkInputParserWindow.ResultsChanged += OnRollInformationChanged;

                m_QLinkInputParserWindow.Show();
            }
        }


        private void OnRollInformationChanged(Dictionary<string, string> rollInfo)
        {
            ChangeRollID(rollInfo);
            ChangeArticleID(rollInfo);
            ChangeOrderID(rollInfo);

            // Clearing the flags means only the first successful result per ShowNonModal call is
            // applied.
            m_InfoFlags = QLinkBarcodeInformationFlags.None;
        }

        private void ChangeOrderID(Dictionary<string, string> rollInfo)
        {
            // The value is applied only when its bit was requested and the key is present. For
            // example, flags RollID | OrderID (3) skip the article, because bit 4 is not set.
            if (m_InfoFlags.HasFlag(QLinkBarcodeInformationFlags.OrderID) && rollInfo.Keys.Contains(nqConst.KeyName_OrderID))
            {
                if (Brilato.Core.GD.Production.State.IsInProduction)
                {
                    // During production, the order is left unchanged and the user is only told so.
                    nqMessageBox.Show(TubeResources.UserMessages.ORDER_CHANGE_DURING_PRODUCTION, nqMessageBox.nqMessageBoxButtons.Ok, true);
                }
                else
                {
                    GD.Production.OrderManagement.Change(rollInfo[nqConst.KeyName_OrderID]);
                }
            }
        }

        private void ChangeArticleID(Dictionary<string, string> rollInfo)
        {
            if (m_InfoFlags.HasFlag(QLinkBarcodeInformationFlags.ArticleID) && rollInfo.Keys.Contains(nqConst.KeyName_ArticleID))
            {
                if (GD.Production.State.IsInProduction)
                {
                    // During production, an article ID is ignored without any message.
                    return;
                }
                GD.Production.CurrentlyLoadedJobName = rollInfo[nqConst.KeyName_ArticleID];
            }
        }

        private void ChangeRollID(Dictionary<string, string> rollInfo)
        {
            if (m_InfoFlags.HasFlag(QLinkBarcodeInformationFlags.RollID) && rollInfo.Keys.Contains(nqConst.KeyName_RollID))
            {
                // A roll ID is accepted in either state: during production it relabels the current
                // roll ticket, otherwise it is queued as the next roll ID.
                if (GD.Production.State.IsInProduction)
                {
                    GD.Production.CurrentRollTicket.RollID = rollInfo[nqConst.KeyName_RollID];
                }
                else
                {
                    GD.Production.OrderManagement.NextRollID = rollInfo[nqConst.KeyName_RollID];
                }
            }
        }

    }
}

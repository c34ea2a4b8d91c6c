/*
 * A list control that offers three unauthorized-input types and does nothing on a right mouse
 * button preview.
 */
using JalbeNix.QLink.Utility;
using System.Collections.Generic;
using System.Windows.Input;
using TubeContracts.Enums;
using TubeWpfControls.Extensions;

namespace JalbeNix.QLink.UI
    {
    public partial class RestrictedUnAuthInputListControl
        {
        #region Members

        #endregion

        #region Properties

        public List<EUnAuthType> UnAuthTypes
            {
            // Each read builds a new list holding Hold, Indexer and Manager in that order.
            get { return new List<EUnAuthType> { EUnAuthType.Hold, EUnAuthType.Indexer, EUnAuthType.Manager }; }
            }

        #endregion

        public RestrictedUnAuthInputListControl()
            {
            InitializeComponent();
            }

        /// <summary>
        /// The empty body does not call the base, so the base preview handling for the right button
        /// is skipped.
        /// </summary>
        protected override void OnPreviewMouseRightButtonDown(MouseButtonEventArgs e)
            {
            }
        }
    }

/*
 * Two-button dialog that asks whether to seal the roll or continue. The chosen option is put in
 * CurrentChoice before closing. A window closed without a button press leaves Undefined, the
 * enum's default value.
 */
using System.Windows;

namespace TubeWorkflowEditor
{
    public partial class nqWpfSealRollQuestionWindow : Window
    {
        public enum Choice
        {
            Undefined,
            SealRoll,
            ContinueRoll
        }

        public Choice CurrentChoice;

        public nqWpfSealRollQuestionWindow()
        {
            InitializeComponent();
        }


        private void YesSeal_Click(object sender, RoutedEventArgs e)
        {
            CurrentChoice = Choice.SealRoll;
            Close();
        }

        private void NoContinue_Click(object sender, RoutedEventArgs e)
        {
            CurrentChoice = Choice.ContinueRoll;
            Close();
        }
    }
}

/*
 * Dialog that asks how to close a roll. Each of the four buttons writes its choice to
 * CurrentChoice and closes the window, and the caller reads the field afterwards. If the window is
 * closed any other way, the field stays Undefined, the enum's default value.
 */
using System.Windows;

namespace TubeWorkflowEditor
{
    public partial class nqWpfCloseRollQuestionWindow : Window
    {
        public enum Choice
        {
            Undefined,
            SealRoll,
            ContinueRoll,
            SkipRoll,
            GarbageRoll
        }

        public Choice CurrentChoice;

        public nqWpfCloseRollQuestionWindow()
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

        private void NoSkip_Click(object sender, RoutedEventArgs e)
        {
            CurrentChoice = Choice.SkipRoll;
            Close();
        }

        private void NoGarbage_Click(object sender, RoutedEventArgs e)
        {
            CurrentChoice = Choice.GarbageRoll;
            Close();
        }
    }
}

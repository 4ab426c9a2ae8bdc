/*
 * Modal dialog that offers a thread count from 1 to 16. On save it exposes the choice through
 * SelectedThreads and sets DialogResult to true. It can also ask an owning LauncherWindow to start
 * a repair.
 */
using System.Windows;
using System.Windows.Controls;

namespace Drasavex.New_Controls
{
    public partial class SettingsWindow : Window
    {
        public int SelectedThreads { get; private set; }

        public SettingsWindow(int currentThreads)
        {
            InitializeComponent();

            for (int i = 1; i <= 16; i++)
            {
                ThreadCountComboBox.Items.Add(i);
            }

            // A currentThreads outside 1 to 16 matches no item, so the box opens with nothing
            // selected.
            ThreadCountComboBox.SelectedItem = currentThreads;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            // With no selection, DialogResult is never set to true and SelectedThreads stays 0.
            if (ThreadCountComboBox.SelectedItem is int selectedThreads)
            {
                SelectedThreads = selectedThreads;
                this.DialogResult = true;
            }
            this.Close();
        }

        private void Start_Repair(object sender, RoutedEventArgs e)
        {
            MessageBox.Show("Repair process has started.\nIf fails, please close the game first!", "Repair", MessageBoxButton.OK, MessageBoxImage.Information);
            // Repair runs only when the owner is a LauncherWindow, yet the message above always
            // appears.
            if (Owner is LauncherWindow launcherWindow)
            {
                launcherWindow.PerformRepair();
            }
            this.Close();
        }

        private void BtnClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

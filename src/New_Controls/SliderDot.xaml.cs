/*
 * Button that keeps the launcher window and article passed in at construction; marking it as the
 * current selection disables it, so it can no longer be clicked.
 */
using System.Windows.Controls;

namespace Drasavex.New_Controls
{
    public partial class SliderDot : Button
    {
        LauncherWindow launcherWindow;
        Article article;

        public SliderDot(LauncherWindow _launcherWindow, Article _article)
        {
            InitializeComponent();

            article = _article;
            launcherWindow = _launcherWindow;
        }

        public void SetAsCurrentSelected()
        {
            this.IsEnabled = false;
        }

        private void Button_Click(object sender, System.Windows.RoutedEventArgs e)
        {

        }
    }
}

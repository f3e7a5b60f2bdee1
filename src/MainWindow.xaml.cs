/*
 * Code-behind for the main window: loads its XAML layout and closes the window on Exit.
 */
using System.Windows;

namespace QuadaVel.ProPlusUpdater
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}

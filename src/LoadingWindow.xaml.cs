using System;
using System.Windows;
using System.Windows.Controls;

namespace WorkflowPreview
{
    /// <summary>
    /// Interaction logic for LoadingWindow.xaml
    /// </summary>
    public partial class LoadingWindow : Window
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LoadingWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnLoad, set Progress to be indeterminate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Set on Loaded rather than in XAML so the bar only starts animating once the window
            // is shown; there is no real progress value to report.
            LoadingBar.IsIndeterminate = true;

        }
    }
}

/*
 * Hosts the match monitor page and binds it to its own view model; when the page unloads, the
 * replay-folder watcher is disposed so no further file events start loads.
 */
using Just_a_Tool.Properties;
using System.Windows;
using System.Windows.Controls;

namespace Just_a_Tool.pages.MatchMonitor
{
    /// <summary>
    /// Interaction logic for MatchMonitor.xaml
    /// </summary>
    public partial class MatchMonitor : Page
    {
        MatchMonitorViewModel _viewModel = new MatchMonitorViewModel();
        public MatchMonitor()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            _viewModel.StopWatcher();
        }
    }
}

/*
 * Builds the main window, binds it to a new MainViewModel (which loads settings and player data as
 * it is created), and then starts the automatic update check.
 */
using System.Windows;
using System.Windows.Threading;
using Newtonsoft.Json.Linq;

using AutoUpdaterDotNET;

namespace Just_a_Tool
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private MainViewModel _viewModel = new MainViewModel();


        public MainWindow()
        {
            InitializeComponent();
            DataContext = _viewModel;
            AutoUpdater.Start("https://just-a-tool.example/update.xml");
            AutoUpdater.ReportErrors = true;
        }
    }
}

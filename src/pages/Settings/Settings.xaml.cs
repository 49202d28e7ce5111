/*
 * Builds the settings page and binds it to its own SettingsViewModel, which is created once for
 * each page instance.
 */
using System.Windows;
using System.Windows.Controls;

using Microsoft.Win32;

namespace Just_a_Tool.pages.Settings
{
    /// <summary>
    /// Interaction logic for Settings.xaml
    /// </summary>
    public partial class Settings : Page
    {
        private SettingsViewModel _viewModel = new SettingsViewModel();

        public Settings()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }
    }
}

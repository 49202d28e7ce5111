/*
 * Sets up the page and makes a new IFHE_ViewModel, created along with the page, its data-binding
 * source.
 */
using System.Windows;
using System.Windows.Controls;

namespace Just_a_Tool.pages.IFHE
{
    /// <summary>
    /// Interaktionslogik für IFHE.xaml
    /// </summary>
    public partial class IFHE : Page
    {
        IFHE_ViewModel _viewModel = new IFHE_ViewModel();
        public IFHE()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }
    }
}

/*
 * Sets up the page and makes a new NewsViewModel, created along with the page, its data-binding
 * source.
 */
using System.Windows;
using System.Windows.Controls;

namespace Just_a_Tool.pages.News
{
    /// <summary>
    /// Interaction logic for News.xaml
    /// </summary>
    public partial class News : Page
    {
        NewsViewModel _viewModel = new NewsViewModel();

        public News()
        {
            InitializeComponent();
            DataContext = _viewModel;
        }
    }
}

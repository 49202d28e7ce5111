/*
 * Hosts the player stats page and binds its XAML to a view model created with the page.
 */
using System.Windows.Controls;

namespace Just_a_Tool.pages.PlayerStats
{
	/// <summary>
	/// Interaction logic for PlayerStats.xaml
	/// </summary>
	public partial class PlayerStats : Page
	{
		PlayerStatsViewModel _viewModel = new PlayerStatsViewModel();
		public PlayerStats()
		{
			InitializeComponent();
			this.DataContext = _viewModel;
		}
	}
}

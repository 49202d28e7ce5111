/*
 * A page that uses a HomeViewModel as its data context. The model behind that view model builds
 * the path to a Home.rtf file when it is constructed.
 */
using System;
using System.Windows.Controls;

namespace Just_a_Tool.pages.Home
{
   /// <summary>
   /// Interaktionslogik für Home.xaml
   /// </summary>
   public partial class Home : Page
   {
      private HomeViewModel _viewModel = new HomeViewModel();
      public Home()
      {
         InitializeComponent();
         this.DataContext = _viewModel;
      }
   }

   internal class HomeModel
   {
      public string HomeContent { get; set; }

      public HomeModel()
      {
         CreateHomeContent();
      }

      private void CreateHomeContent()
      {
         // The path comes from the process's working directory at construction time, not from the
         // executable's folder.
         string basePath = Environment.CurrentDirectory.ToString() + @".\Home.rtf";
         HomeContent = basePath;
      }
   }
}

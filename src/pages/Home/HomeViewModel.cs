/*
 * Exposes the model's content path as RTFHome; the setter writes through to the model and notifies
 * only when the value differs.
 */
namespace Just_a_Tool.pages.Home
{
   internal class HomeViewModel : BaseViewModel
   {
      public string RTFHome
      {
         get
         {
            return Model.HomeContent;
         }
         set
         {
            if (Model.HomeContent != value)
            {
               Model.HomeContent = value;
               OnPropertyChanged("RTFHome");
            }
         }
      }

      private HomeModel Model = new HomeModel();
   }
}

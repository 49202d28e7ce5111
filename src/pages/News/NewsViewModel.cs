/*
 * Exposes the news text held by a NewsModel, created with the view model, as a bindable property
 * that raises a change notice only on real changes.
 */
namespace Just_a_Tool.pages.News
{
    class NewsViewModel : BaseViewModel
    {

        public string News
        {
            get { return Model.NewsContent; }
            set
            {
                if (Model.NewsContent != value)
                {
                    Model.NewsContent = value;
                    OnPropertyChanged("News");
                }
            }
        }

        NewsModel Model = new NewsModel();

        public NewsViewModel()
        {

        }
    }
}

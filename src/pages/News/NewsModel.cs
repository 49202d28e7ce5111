using System;
using System.Xml;

namespace Just_a_Tool.pages.News
{
    internal class NewsModel
    {
        /// <summary>
        /// An unreachable feed, or one without the expected elements, gives a message instead of
        /// the news, so the page can still be created.
        /// </summary>
        public NewsModel()
        {
            try
            {
                CreateNewsContent();
            }
            catch (Exception)
            {
                NewsContent = "could not load the news ..... !!";
            }
        }

        public string NewsContent { get; set; }

        private void CreateNewsContent()
        {
            // server xml
            string serverXMLString = "http://newsfeed.example/news.xml";

            XmlDocument xmlServerDataBase = new XmlDocument();
            // With no resolver set, external entities and DTDs referenced by the feed are not
            // fetched.
            xmlServerDataBase.XmlResolver = null;
            XmlNodeList xmlServerDocNodes;

            xmlServerDataBase.Load(serverXMLString);

            string txtServerHeadLine, txtServerContent;

            xmlServerDocNodes = xmlServerDataBase.GetElementsByTagName("BETREFF");
            // Only the first BETREFF element is used; a feed without one throws here, which the
            // constructor catches. The headline is framed by blank lines above and below.
            txtServerHeadLine = "\n\n" + xmlServerDocNodes[0].InnerText + "\n\n";

            xmlServerDocNodes = xmlServerDataBase.GetElementsByTagName("TEXTLANG");
            // Only the first TEXTLANG element is used as the body.
            txtServerContent = xmlServerDocNodes[0].InnerText;

            NewsContent = txtServerHeadLine + txtServerContent;
        }
    }
}

/*
 * Loads an XML file from a path built from the working directory and "\database\ifhe.xml" in the
 * constructor and keeps the inner text of its first IFHE element; a missing file or element throws
 * out of the constructor.
 */
using System;
using System.Xml;

namespace Just_a_Tool.pages.IFHE
{
    internal class IFHE_Model
    {
        public IFHE_Model()
        {
            CreateIFHEContent();
        }

        public string IFHEContent { get; set; }

        private void CreateIFHEContent()
        {
            string localXMLString = Environment.CurrentDirectory.ToString() + @".\database\ifhe.xml";

            XmlDocument xmlLocalDataBase = new XmlDocument();
            XmlNodeList xmlLocalDocNodes;

            xmlLocalDataBase.Load(localXMLString);

            xmlLocalDocNodes = xmlLocalDataBase.GetElementsByTagName("IFHE");
            IFHEContent = xmlLocalDocNodes[0].InnerText;
        }
    }
}

// Stand-in for AutoUpdater.NET (namespace AutoUpdaterDotNET), which no package registry here
// serves. It holds only the two members that MainWindow calls. Start reads item/version and
// item/url from the XML manifest at the given address and, when that version is newer than the
// running program's, tells the user where to get it. It neither downloads nor installs anything.
using System;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        /// <summary>
        /// Read only when a check fails, so a value set right after Start still counts.
        /// </summary>
        public static bool ReportErrors;

        public static void Start(string appCast)
        {
            Task.Run(() =>
            {
                try
                {
                    var manifest = new XmlDocument();
                    using (var webClient = new WebClient())
                        manifest.LoadXml(webClient.DownloadString(appCast));
                    var version = new Version(manifest.SelectSingleNode("item/version").InnerText.Trim());
                    string url = manifest.SelectSingleNode("item/url").InnerText.Trim();
                    if (version > Assembly.GetEntryAssembly().GetName().Version)
                        MessageBox.Show("Version " + version + " is available at " + url, "Update available");
                }
                catch (Exception e)
                {
                    if (ReportErrors)
                        MessageBox.Show(e.Message, "Update check failed");
                }
            });
        }
    }
}

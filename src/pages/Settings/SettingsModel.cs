/*
 * Reads and updates the row with id 1 of a settings DataTable kept in the WPF application's
 * Properties under "Settings", and turns it into display strings for a settings page. The
 * constructor checks the exe path first, because GetCurrentWowsVersion derives the preferences.xml
 * location from CurrentPathToWowsExe, then loads the ships database version. Each write changes
 * that shared row, saves the table with its schema to database\settings.xml and stores the table
 * back in Properties. UpdateShipsDatabase downloads every page of the World of Warships
 * encyclopedia API and rebuilds database\ships.xml, then records the game version it was built
 * for.
 */
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace Just_a_Tool.pages.Settings
{
    class SettingsModel
    {

        private WebClient WebClient;
        /// <summary>
        /// Built from Environment.CurrentDirectory when the instance is created, so it depends on
        /// the working directory at that moment.
        /// </summary>
        private string _pathToSettings = Environment.CurrentDirectory + "\\database\\settings.xml";
        private string AppID = "YOUR_APPLICATION_ID";
        /// <summary>
        /// Each method reads Properties again before use, so it works on whichever table was stored
        /// there last.
        /// </summary>
        private DataTable Settings = (DataTable)(System.Windows.Application.Current.Properties["Settings"]);
        public SettingsModel()
        {
            // Order matters: GetCurrentWowsVersion reads CurrentPathToWowsExe, which only the
            // first call sets.
            GetCurrentPathToWowsExe();
            GetCurrentWowsVersion();
            GetLocalShipsDatabaseVersion();
        }

        public string CurrentPathToWowsExe { get; set; }
        public string CurrentPathToWowsExeColor { get; set; }
        public string CurrentWowsVersion { get; set; }
        public string CurrentShipDatabaseVersion { get; set; }

        /// <summary>
        /// ------------------------------------------------------------------------------------------------------
        /// get path to WorldOfWarships.exe from the settings and save to variable
        /// if no valid path is found - write correct message to variable
        /// </summary>
        public void GetCurrentPathToWowsExe()
        {
            Settings = (DataTable)(System.Windows.Application.Current.Properties["Settings"]);
            string path;

            DataRow players_stats = Settings.Select("id=1").FirstOrDefault();

            // The stored path is a folder ending in a separator, because the exe name is appended
            // to it directly. An empty value becomes "invalid", which File.Exists rejects, so the
            // red branch is taken.
            if (players_stats["path"] == null || players_stats["path"].ToString() == "")
            {
                path = "invalid";
            }
            else
            {
                path = players_stats["path"].ToString() + "WorldOfWarships.exe";
            }

            // The colors are hex strings for the view: green when the exe exists, red otherwise.
            if (File.Exists(path))
            {
                this.CurrentPathToWowsExe = path;
                this.CurrentPathToWowsExeColor = "#58D61D";
            }
            else
            {
                // GetCurrentWowsVersion compares against this exact text, so both must be changed
                // together.
                this.CurrentPathToWowsExe = "No valid path configured!!";
                this.CurrentPathToWowsExeColor = "#FF0000";
            }
        }

        /// <summary>
        /// ------------------------------------------------------------------------------------------------------
        /// write local player name to local database (via settings.xml)
        /// </summary>
        /// <param name="nickname">local player name</param>
        public void WriteLocalPlayerToDatabase(string nickname)
        {
            Settings = (DataTable)(System.Windows.Application.Current.Properties["Settings"]);
            DataRow update_nickname = Settings.Select("id=1").FirstOrDefault();
            update_nickname["nickname"] = nickname;
            // WriteSchema stores column definitions alongside the data so the table can be read
            // back with the same columns.
            Settings.WriteXml(_pathToSettings, XmlWriteMode.WriteSchema);
            System.Windows.Application.Current.Properties["Settings"] = Settings;
        }

        /// <summary>
        /// ------------------------------------------------------------------------------------------------------
        /// function that helps user to find WorldOfWarships.exe
        /// </summary>
        public void PathDialogToWowsExe()
        {
            Settings = (DataTable)(System.Windows.Application.Current.Properties["Settings"]);
            string new_path;
            DataRow write;

            var openFileDialog = new OpenFileDialog
            {
                Filter = "WorldOfWarships.exe|WorldOfWarships.exe"
            };

            if (openFileDialog.ShowDialog() == true)
            {
                new_path = openFileDialog.FileName;
                // Strips the file name and keeps the trailing separator, e.g.
                // "C:\Games\WoWs\WorldOfWarships.exe" becomes "C:\Games\WoWs\", which matches how
                // GetCurrentPathToWowsExe appends the name again.
                new_path = new_path.Replace("WorldOfWarships.exe", "");
                write = Settings.Select("id=1").FirstOrDefault();
                // Nothing is saved if the dialog is cancelled or there is no row with id 1.
                // CurrentPathToWowsExe is not changed here; GetCurrentPathToWowsExe recomputes it
                // from the saved row.
                if (write != null)
                {
                    write["path"] = new_path;
                    Settings.WriteXml(_pathToSettings, XmlWriteMode.WriteSchema);
                    System.Windows.Application.Current.Properties["Settings"] = Settings;
                }
            }
        }

        /// <summary>
        /// ------------------------------------------------------------------------------------------------------
        /// get current WoWs game version from 'preferences.xml' in the folder of the configured WorldOfWarships.exe
        /// </summary>
        public void GetCurrentWowsVersion()
        {
            string version;
            string path_to_preferences = CurrentPathToWowsExe;

            // If the path is valid but preferences.xml is missing, CurrentWowsVersion keeps its
            // previous value.
            if (path_to_preferences != "No valid path configured!!")
            {
                path_to_preferences = path_to_preferences.Replace("WorldOfWarships.exe", "") + "preferences.xml";

                if (File.Exists(path_to_preferences))
                {
                    version = File.ReadAllText(path_to_preferences);
                    int tagIndex = version.IndexOf("<clientVersion>");
                    version = version.Substring(tagIndex + 15, 11);
                    version = version.Replace(" ", "");
                    version = version.Replace(",", ".");
                    CurrentWowsVersion = version.Trim();
                }
            }
            else
            {
                CurrentWowsVersion = "No data";
            }
        }

        /// <summary>
        /// ------------------------------------------------------------------------------------------------------
        /// update database of game ships if new version detected or manual update requested
        /// </summary>
        public void UpdateShipsDatabase()
        {
            int totalPage = 0;
            int currentPage = 0;

            // A new client is created for each update and disposed at the end of the method.
            WebClient = new WebClient();

            string urlRequest;
            string response;
            JObject jObject;

            DataTable ships_base = new DataTable();
            // Reading the existing file loads the column schema. Clear then drops the old rows, so
            // the table is fully rebuilt while NewRow still has the columns.
            ships_base.ReadXml(Environment.CurrentDirectory + "\\database\\ships.xml");
            ships_base.Clear();

            // Page 1 is always fetched. Each response sets totalPage from meta.page_total. With a
            // page_total of 3, pages 1, 2 and 3 are requested and the loop ends.
            do
            {
                currentPage++;
                // The fields parameter, with commas encoded as %2C, limits each ship to the seven
                // values stored below.
                urlRequest = "https://api.worldofwarships.eu/wows/encyclopedia/ships/?application_id=" + AppID + "&language=de&page_no=" + Convert.ToString(currentPage) + "&fields=ship_id%2Cname%2Cis_special%2Cis_premium%2Ctier%2Cnation%2Ctype";
                response = WebClient.DownloadString(urlRequest);
                jObject = JObject.Parse(response);
                totalPage = (int)jObject.SelectToken("meta.page_total");

                //inner loop that parses a page
                foreach (var item in jObject["data"])
                {
                    // item.Path is the item's JSON path, so appending a field name selects that
                    // field of the same ship from the whole response.
                    string ship_id = jObject.SelectToken(item.Path + ".ship_id").ToString();
                    string is_premium = jObject.SelectToken(item.Path + ".is_premium").ToString();
                    string tier = jObject.SelectToken(item.Path + ".tier").ToString();
                    string type = jObject.SelectToken(item.Path + ".type").ToString();
                    string is_special = jObject.SelectToken(item.Path + ".is_special").ToString();

                    string name;
                    string nation;
                    // If name or nation is absent, SelectToken returns null and ToString throws.
                    // Both fields then get the placeholder "encode error" instead of stopping the
                    // update.
                    try
                    {
                        name = jObject.SelectToken(item.Path + ".name").ToString();
                        nation = jObject.SelectToken(item.Path + ".nation").ToString();
                    }
                    catch (Exception)
                    {
                        name = "encode error";
                        nation = "encode error";
                    }
                    // Turns the name into bytes with the system default encoding and decodes those
                    // bytes as UTF-8.
                    byte[] bytes = System.Text.Encoding.Default.GetBytes(name);
                    name = System.Text.Encoding.UTF8.GetString(bytes);

                    //name patches for some ships
                    if (ship_id == "3447600976")
                    {
                        name = "Effront";
                    }
                    if (ship_id == "3764303600")
                    {
                        name = "Duca d Aosta";
                    }

                    DataRow ships = ships_base.NewRow();
                    ships["ship_id"] = ship_id;
                    ships["name"] = name;
                    ships["is_special"] = is_special;
                    ships["is_premium"] = is_premium;
                    ships["tier"] = tier;
                    ships["nation"] = nation;
                    ships["type"] = type;
                    ships_base.Rows.Add(ships);
                }
            } while (currentPage < totalPage);

            // Overwrites ships.xml with the rebuilt rows and their schema.
            ships_base.WriteXml(Environment.CurrentDirectory + "\\database\\ships.xml", XmlWriteMode.WriteSchema);
            //write update data to settings and save to file
            Settings = (DataTable)(System.Windows.Application.Current.Properties["Settings"]);
            DataRow write = Settings.Select("id=1").FirstOrDefault();
            // Saves the current game version as the ships database version, which
            // GetLocalShipsDatabaseVersion later shows.
            write["version"] = CurrentWowsVersion;
            Settings.WriteXml(_pathToSettings, XmlWriteMode.WriteSchema);
            System.Windows.Application.Current.Properties["Settings"] = Settings;
            WebClient.Dispose();
        }
        /// <summary>
        /// ------------------------------------------------------------------------------------------------------
        /// get version of the local ships database from the settings
        /// </summary>
        private void GetLocalShipsDatabaseVersion()
        {
            Settings = (DataTable)(System.Windows.Application.Current.Properties["Settings"]);
            DataRow players_stats = Settings.Select("id=1").FirstOrDefault();

            // An empty stored version is shown as "no data"; any other value is shown as stored.
            if (players_stats["version"] == null || players_stats["version"].ToString() == "")
            {
                CurrentShipDatabaseVersion = "no data";
            }
            else
            {
                CurrentShipDatabaseVersion = players_stats["version"].ToString();
            }
        }
    }
}

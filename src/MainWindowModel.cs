/*
 * Holds the main window's data and fills it from two sources: a settings XML file and a remote web
 * API. Construction reads the stored nickname, looks up the account id for that nickname,
 * downloads the account's PvP statistics and formats them as strings. Any missing nickname, failed
 * lookup or hidden profile falls back to "No data" placeholders. The loaded settings table and
 * game path are shared with the rest of the application through Application.Current.Properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Windows;

using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Just_a_Tool
{
    class MainWindowModel
    {
        //Variablen für das WinDows
        private string PlayerId;
        private string PlayerRegion;
        private string _pathToSettings = Environment.CurrentDirectory + "\\database\\settings.xml";

        /// <summary>
        /// This takes whatever table is stored at construction, possibly none. GetPlayerName
        /// replaces it on every call.
        /// </summary>
        private DataTable Settings = (DataTable)Application.Current.Properties["Settings"];


        private string AppId = "YOUR_APPLICATION_ID";

        private string DefaultFrameSource = ".\\pages\\Home\\Home.xaml";




        public MainWindowModel()
        {
            // The region must be set before InitPlayer, and GetPlayerOnline later reads it.
            // GetPlayerData overwrites it with the same value on success.
            Region = "EU";
            InitPlayer(Region);
            FrameSource = DefaultFrameSource;
        }

        public string Playername { get; set; }
        public string Winrate { get; set; }
        public string Battles { get; set; }
        public string AvgDmg { get; set; }
        public string AvgXp { get; set; }
        public string MaxDmg { get; set; }
        public string MaxXp { get; set; }
        public string MaxFrags { get; set; }
        public string Accuracy { get; set; }
        public string Region { get; set; }
        public string FrameSource { get; set; }


        /// <summary>
        /// If GetPlayerID finds no account, it calls SetDefault and leaves PlayerId empty.
        /// Playername is then set back to the nickname, and GetPlayerData sees no id and resets
        /// everything to defaults again.
        /// </summary>
        public void InitPlayer(string region)
        {
            // get PlayerRegion from button or user settings region
            // Loads player data of the last used player account if there is any data available
            string playerName = GetPlayerName();
            if (playerName != null)
            {
                // with the nick loads the id
                GetPlayerID(region, playerName);

                // set parameters
                Playername = playerName;
                PlayerRegion = region;

                // load playerdata for the main window
                GetPlayerData();

            }
            else
            {
                SetDefault();
            }
        }

        // KOORDINIERT DATEN AUS DEN EINSTELLUNGEN 
        public string GetPlayerName()
        {
            // On first run, a file is written with a single row (id "1") whose other columns are
            // empty strings. The schema is written with it so that ReadXml can rebuild the
            // columns.
            if (File.Exists(_pathToSettings) == true)
            {
                var table = new DataTable("Settings");
                table.ReadXml(_pathToSettings);

                Application.Current.Properties["Settings"] = table;
            }
            else
            {
                // creates a new file with columns id, path, nickname, version and news
                DataTable table = new DataTable("Settings");
                DataColumn[] columns =
                {
                    new DataColumn("id", typeof(string)), new DataColumn("path", typeof(string)),
                    new DataColumn("nickname", typeof(string)), new DataColumn("version", typeof(string)),
                    new DataColumn("news", typeof(string))
                };
                table.Columns.AddRange(columns);
                DataRow data = table.NewRow();
                data["id"] = "1";
                data["path"] = string.Empty;
                data["nickname"] = string.Empty;
                data["version"] = string.Empty;
                data["news"] = string.Empty;
                table.Rows.Add(data);
                table.WriteXml(_pathToSettings, XmlWriteMode.WriteSchema);

                Application.Current.Properties["Settings"] = table;
            }


            // The file is re-read from disk in both branches, so Settings always matches the
            // file's contents. The row with id 1 supplies both the nickname and the game path.
            Settings = new DataTable("Settings");
            Settings.ReadXml(_pathToSettings);
            DataRow result = Settings.Select("id=1").FirstOrDefault();
            string name = result["nickname"].ToString();
            Application.Current.Properties["PathToWOWS"] = result["path"].ToString();
            Application.Current.Properties["Settings"] = Settings;

            // An empty nickname is reported as null, which InitPlayer treats as "no player
            // configured".
            if (name != null && name != "")
            {
                return name;
            }
            else
            {
                name = null;
                return name;
            }
        }


        private void GetPlayerID(string region, string nickname)
        {
            string adress;
            var wc = new WebClient();
            string json;
            JObject obj;
            
            int playerCount; 
            string status;

            // The region is appended to the API host name as its domain suffix, and the nickname
            // is sent as the search text.
            adress = "https://api.worldofwarships." + region + "/wows/account/list/?application_id=" + AppId + "&search=" +
                         nickname;
            // The finally block disposes the client even when the download throws. The exception
            // itself still propagates up to the constructor.
            try
            {
                json = wc.DownloadString(adress);
            }
            finally
            {
                wc.Dispose();
            }
            obj = JObject.Parse(json);

            status = (string) obj.SelectToken("status");
            if (status == "error")
            {
                SetDefault();
                return;
            }
            // An error reply has no meta.count, so it is read only after the status check.
            playerCount = (int)obj.SelectToken("meta.count");
            if (playerCount == 0)
            {
                SetDefault();
                return;
            }
            if (playerCount > 0)
            {
                string id;
                // Only the first search result is used, even when several accounts match.
                id = (string)obj.SelectToken("data.[0].account_id");

                PlayerId = id;
            }
        }

        private void GetPlayerData()
        {
            // This guard catches a nickname whose lookup failed or returned no matches.
            if (PlayerId == null || PlayerId == "")
            {
                SetDefault();
                return;
            }

            int maxXp, xp, battlesCount, frags, maxfrags, maxDamage, wins, losses, damage, hits, shots;
            float accuracy, winrate;
            string adress;
            var wc = new WebClient();
            string json;
            JObject obj;
            string metaHidden;
            string hiddenProfile;


            // This is the JSON path prefix under which every PvP counter below is read.
            string position = "data." + PlayerId + ".statistics.pvp.";
            adress = "https://api.worldofwarships." + PlayerRegion + "/wows/account/info/?application_id=" + AppId +
                         "&account_id=" +
                         PlayerId;
            try
            {
                json = wc.DownloadString(adress);
            }
            finally
            {
                wc.Dispose();
            }

            obj = JObject.Parse(json);

            // A hidden account shows up either as its id under meta.hidden or as a JSON true in
            // hidden_profile. A JSON boolean's ToString gives "True", which is what the comparison
            // expects.
            metaHidden = obj.SelectToken("meta.hidden").ToString();
            hiddenProfile = obj.SelectToken("data." + PlayerId + ".hidden_profile").ToString();

            // hier muss geprüft werden ob der nutzer den spieler überhaupt angezeigt a
            // bekommen verstecken will
            // A hidden profile has no statistics, so this runs before they are read.
            if (metaHidden == PlayerId || hiddenProfile == "True")
            {
                SetDefault();
                return;
            }

            maxXp = (int)obj.SelectToken(position + "max_xp");
            xp = (int)obj.SelectToken(position + "xp");
            battlesCount = (int)obj.SelectToken(position + "battles");
            frags = (int) obj.SelectToken(position + "frags");
            maxfrags = (int)obj.SelectToken(position + "max_frags_battle");
            maxDamage = (int)obj.SelectToken(position + "max_damage_dealt");
            wins = (int)obj.SelectToken(position + "wins");
            losses = (int)obj.SelectToken(position + "losses");
            damage = (int)obj.SelectToken(position + "damage_dealt");
            hits = (int)obj.SelectToken(position + "main_battery.hits");
            shots = (int)obj.SelectToken(position + "main_battery.shots");

            // Berechnung winrate
            if (battlesCount != 0)
            {
                // wins * 100 is multiplied as an integer before the float division. Example: 520
                // wins over 1000 battles gives 52000 / 1000f = 52, shown as "52.00".
                winrate = ((wins * 100) / (float)battlesCount);
                Winrate = winrate.ToString("0.00");
            }

            // Berechnung Accuracy
            if (shots != 0)
            {
                // Example: 3000 hits from 10000 shots gives "30.00 %". The suffix is part of the
                // stored string.
                accuracy = ((hits * 100) / (float)shots);
                Accuracy = accuracy.ToString("0.00") + " %";
            }

            // Berechnung Avgdamage
            if (battlesCount != 0) AvgDmg = (damage/battlesCount).ToString();

            // Berechnung Avgxp
            if (battlesCount != 0) AvgXp = (xp/battlesCount).ToString();


            // Battles
            Battles = battlesCount.ToString();
            // These totals are set whenever the data loads, even with zero battles.
            MaxDmg = maxDamage.ToString();
            MaxXp = maxXp.ToString();
            MaxFrags = maxfrags.ToString();

            Region = PlayerRegion;
        }



        /// <summary>
        /// Only the nickname and the statistics are reset. Region and FrameSource keep their
        /// values, and "No data" is one of the texts CellConverter renders as white.
        /// </summary>
        private void SetDefault()
        {
            Playername = "Not set - please check configuration page or region !!";
            Winrate = "No data";
            Battles = "No data";
            AvgDmg = "No data";
            AvgXp = "No data";
            MaxDmg = "No data";
            MaxXp = "No data";
            MaxFrags = "No data";
            Accuracy = "No data";
        }


        public string GetPlayerOnline()
        {
            var wc = new WebClient();
            string adress;
            string playersOnline;
            string json;
            JObject obj = new JObject();

            // This uses a different API host from the account calls and takes the current Region
            // property as its domain suffix.
            adress = "https://api.worldoftanks." + Region + "/wgn/servers/info/?application_id=" + AppId + "&game=wows";
            json = wc.DownloadString(adress);
            obj = JObject.Parse(json);

            // Only the first server entry's count is returned, as raw JSON text.
            playersOnline = obj.SelectToken("data.wows.[0].players_online").ToString();

            wc.Dispose();

            return playersOnline;
        }
    }
}

/*
 * Looks up a player by name through the game's web API, then holds that player's statistics as
 * display-ready string and count properties and a per-ship DataTable. GetPlayerID stores the first
 * matching account ID in _playerID and fetches the clan tag, and every later method builds its
 * request URL and JSON paths from that ID and the region. GetPlayerData fills the overall PvP
 * values and sets the hidden flag, which GetDiv2 and GetDiv3 then read, so it must run before
 * them. GetShipIDs, CreateURLParts and GetCommonShipData must run in that order because each
 * consumes the array or list the previous one fills. GetShipCount and GetRegionCount count rows of
 * the finished table. Each request blocks on a synchronous download and reuses the shared
 * webClient and jObject fields.
 */
using System;
using System.Data;
using System.Net;
using System.Windows;
using Newtonsoft.Json.Linq;
using System.Linq;
using System.Text;

namespace Just_a_Tool.pages.PlayerStats
{
    class PlayerStatsModel
    {

        /// <summary>
        /// Hold the last request URL and response text and are overwritten by each fetch;
        /// GetPlayerData declares locals of the same names, so its request does not touch these
        /// fields.
        /// </summary>
        private string _httpRequest;
        private string _httpAnswer;
        /// <summary>
        /// Filled by GetShipIDs in the order the response lists the ships; CreateURLParts groups
        /// these IDs and GetCommonShipData looks each one up in the local ship database.
        /// </summary>
        private string[] ShipIDs;
        /// <summary>
        /// Serves both as the account_id query value and as the property name in every
        /// "data.&lt;id&gt;" JSON path, so all responses are read under this exact text.
        /// </summary>
        private string _playerID { get; set; }
        private string AppId = "YOUR_APPLICATION_ID";
        /// <summary>
        /// Read once when the model is built and appended to the API host name of every request, so
        /// the "GameRegion" application property must already be set at construction.
        /// </summary>
        private string _region = Application.Current.Properties["GameRegion"].ToString();
        /// <summary>
        /// Each entry is up to 50 ship IDs joined by an encoded comma, and each entry becomes one
        /// stats request in GetCommonShipData.
        /// </summary>
        private System.Collections.ArrayList _urlParts;
        WebClient webClient;
        
        JObject jObject;

        /// <summary>
        /// Builds the empty, keyed PlayerShipsData table up front so GetCommonShipData can clear
        /// and refill it on every run.
        /// </summary>
        public PlayerStatsModel()
        {
            System.GC.Collect();
            CreatePlayerDataTable();
        }

        public string Winrate { get; set; }
        public string Battles { get; set; }
        public string Average_Damage { get; set; }
        public string MaximumDamage { get; set; }
        public string MaximumFrags { get; set; }
        public string Accuracy { get; set; }
        public string AverageXP { get; set; }
        public string MaximumXP { get; set; }
        public string PlayerName { get; set; }
        public string ClanTag { get; set; }

        public string Div2Accuracy { get; set; }
        public string Div2Winrate { get; set; }
        public string Div2Battles { get; set; }
        public string Div2AvgXP { get; set; }
        public string Div2AvgDmg { get; set; }
        public string Div2Frags { get; set; }
        public string Div2AvgFrags { get; set; }
        public string Div2SurvivedWins { get; set; }

        public string Div3Accuracy { get; set; }
        public string Div3Winrate { get; set; }
        public string Div3Battles { get; set; }
        public string Div3AvgXP { get; set; }
        public string Div3AvgDmg { get; set; }
        public string Div3Frags { get; set; }
        public string Div3AvgFrags { get; set; }
        public string Div3SurvivedWins { get; set; }

        public int BattleShips { get; set; }
        public int Destroyer { get; set; }
        public int Cruiser { get; set; }
        public int AirCarrier { get; set; }

        public int Commonwealth { get; set; }
        public int France { get; set; }
        public int Germany { get; set; }
        public int Japan { get; set; }
        public int Panasia { get; set; }
        public int Poland { get; set; }
        public int UK { get; set; }
        public int USA { get; set; }
        public int USSR { get; set; }

        /// <summary>
        /// Set by GetPlayerData for a hidden profile or a missing account and reset by GetPlayerID;
        /// the division methods return "hidden" text instead of reading statistics when it is true.
        /// </summary>
        public bool hidden { get; set; }
        /// <summary>
        /// Rows are keyed by ship_id; frags, battles, avg_dmg and winrate stay empty for ships the
        /// stats requests never updated.
        /// </summary>
        public DataTable PlayerShipsData { get; set; }

        /// <summary>
        /// Searches by name and keeps only the first result; the name is URL-escaped and null
        /// becomes an empty search. PlayerName is set to the input whether or not a match was
        /// found. A failed download disposes the client and then lets the exception leave the
        /// method with _playerID already cleared.
        /// </summary>
        public void GetPlayerID(string playerName)
        {
            webClient = new WebClient();
            jObject = new JObject();
            hidden = false;
            // Without a match no account is left, so no earlier player's data is shown.
            _playerID = string.Empty;
            ClanTag = string.Empty;


            _httpRequest = "https://api.worldofwarships." + _region + "/wows/account/list/?application_id=" + AppId + "&search=" + Uri.EscapeDataString(playerName ?? "");
            try
            {
                _httpAnswer = webClient.DownloadString(_httpRequest);
            }
            finally
            {
                webClient.Dispose();
            }

            jObject = JObject.Parse(_httpAnswer);


            string status = (string)jObject.SelectToken("status");

            if (status != "error")
            {
                // An error reply has no meta.count, so it is read only after the status check.
                int count = (int)jObject.SelectToken("meta.count");
                if (count > 0)
                {
                    // Only the first element of the search result is used, so for several matching
                    // names the order the API returns decides the account.
                    _playerID = (string)jObject.SelectToken("data.[0].account_id");
                    // The clan tag is fetched only when a match exists.
                    GetClanTag();
                }
            }

            PlayerName = playerName;
        }

        /// <summary>
        /// Uses the current _playerID, so it must run after a match has set it; the result always
        /// ends in ClanTag, either the tag text or "no clan".
        /// </summary>
        public void GetClanTag()
        {
            webClient = new WebClient();
            jObject = new JObject();

            _httpRequest = "https://api.worldofwarships."+_region+"/wows/clans/accountinfo/?application_id=" + AppId + "&account_id=" + _playerID + "&extra=clan";
            try
            {
                _httpAnswer = webClient.DownloadString(_httpRequest);
            }
            finally
            {
                webClient.Dispose();
            }

            jObject = JObject.Parse(_httpAnswer);

            // An empty clan membership serialises to an empty string here, and a player who was
            // never in a clan has no entry at all; both select "no clan".
            String clan = jObject.SelectToken("data." + _playerID + ".clan")?.ToString() ?? "";
            
            if(clan != "")
            {
                // Reached only when the clan entry has content, so the nested tag path is expected
                // to exist.
                clan = jObject.SelectToken("data." + _playerID + ".clan.tag").ToString();
            }
            else
            {
                clan = "no clan";
            }

            ClanTag = clan;
            Console.WriteLine(clan);
        }

        /// <summary>
        /// Expects GetPlayerID to have run. The profile counts as hidden when the text of
        /// meta.hidden equals the ID or hidden_profile reads "True"; then every overall value
        /// becomes "No data".
        /// </summary>
        public void GetPlayerData()
        {
            // A missing or empty account ID makes every statistic "No data" without a network
            // call, and counts as hidden, so no division or ship data is read for it.
            if (_playerID != null)
            {
                if (_playerID != "")
                {
                    string dataprefix = "data." + _playerID + ".statistics.pvp.";

                    webClient = new WebClient();
                    string _httpRequest = "https://api.worldofwarships." + _region + "/wows/account/info/?application_id=" + AppId + "&account_id=" + _playerID;
                    string _httpAnswer = webClient.DownloadString(_httpRequest);

                    jObject = JObject.Parse(_httpAnswer);

                    string meta_hidden = jObject.SelectToken("meta.hidden").ToString();
                    string hidden_profile = jObject.SelectToken("data." + _playerID + ".hidden_profile").ToString();

                    // SetDefault and hidden = true here let GetDiv2 and GetDiv3 skip reading
                    // statistics that a hidden profile does not return.
                    if (meta_hidden == _playerID || hidden_profile == "True")
                    {
                        SetDefault();
                        webClient.Dispose();
                        hidden = true;
                    }
                    else
                    {
                        int xpMax = (int)jObject.SelectToken(dataprefix + "max_xp");
                        int xp = (int)jObject.SelectToken(dataprefix + "xp");
                        int battles = (int)jObject.SelectToken(dataprefix + "battles");
                        int frags = (int)jObject.SelectToken(dataprefix + "frags");
                        int maximumFrags = (int)jObject.SelectToken(dataprefix + "max_frags_battle");
                        int maximumDamage = (int)jObject.SelectToken(dataprefix + "max_damage_dealt");
                        // wins and hits are floats so the percentages below divide in floating
                        // point instead of truncating to whole numbers.
                        float wins = (int)jObject.SelectToken(dataprefix + "wins");
                        int losses = (int)jObject.SelectToken(dataprefix + "losses");
                        int damage = (int)jObject.SelectToken(dataprefix + "damage_dealt");
                        float hits = (int)jObject.SelectToken(dataprefix + "main_battery.hits");
                        int shots = (int)jObject.SelectToken(dataprefix + "main_battery.shots");

                        // With zero battles Winrate, Average_Damage and AverageXP are not assigned
                        // and keep whatever they held before. Example: 523 wins in 1000 battles
                        // gives 52300 / 1000 = "52.30".
                        if (battles != 0)
                        {
                            Winrate = ((wins * 100) / battles).ToString("0.00");
                        }

                        if (shots != 0)
                        {
                            // Example: 3400 hits from 10000 shots gives "34.00 %"; zero shots
                            // leaves Accuracy as it was.
                            Accuracy = ((hits * 100) / shots).ToString("0.00") + " %";
                        }

                        if (battles != 0) //Average_Damage
                        {
                            // Integer division truncates: 45678901 damage over 1000 battles gives
                            // "45678", not 45679.
                            Average_Damage = (damage / battles).ToString();
                        }
                        if(battles != 0) //AverageXP
                        {
                            AverageXP = (xp / battles).ToString();
                        }
                        Battles = battles.ToString();
                        MaximumDamage = maximumDamage.ToString();
                        MaximumXP = xpMax.ToString();
                        MaximumFrags = maximumFrags.ToString();
                    }
                    webClient.Dispose();
                }
                else
                {
                    SetDefault();
                    hidden = true;
                }
            }
            else
            {
                SetDefault();
                hidden = true;
            }
        }

        /// <summary>
        /// Requests only the ship_id field for the current account and stores the IDs in response
        /// order; _playerID must name a visible account so the data entry is an array.
        /// </summary>
        public void GetShipIDs()
        {
            webClient = new WebClient();

            string shipID;
            int index = 0;

            _httpRequest = "https://api.worldofwarships."+_region+"/wows/ships/stats/?application_id=" + AppId + "&account_id=" + _playerID + "&fields=ship_id";
            _httpAnswer = webClient.DownloadString(_httpRequest);

            jObject = JObject.Parse(_httpAnswer);

            var array = (JArray)jObject["data"][_playerID];

            // The array is sized from the response count, so ShipIDs holds exactly one entry per
            // listed ship.
            int size = array.Count;

            ShipIDs = new string[size];

            foreach (JToken item in jObject["data"][_playerID])
            {
                // index follows the loop position, so ShipIDs[n] is the ship_id of the n-th
                // response element.
                shipID = jObject.SelectToken("data." + _playerID + "[" + index + "].ship_id").ToString();
                ShipIDs[index] = shipID;
                index++;
            }
            webClient.Dispose();
        }

        /// <summary>
        /// Works in two phases: it first adds a row for each ship ID found in the local ships.xml
        /// database, then requests PvP stats one URL group at a time and writes them into the
        /// matching rows. IDs absent from ships.xml get no row, so their stats are dropped. Needs
        /// ShipIDs and _urlParts from the two earlier methods.
        /// </summary>
        public void GetCommonShipData()
        {
            string _Winrate = string.Empty;
            string _averageDamage = string.Empty;
            string _ship_id;
            int maxDamage;
            int frags;
            int battles;
            float wins;
            int losses;
            int damage;

            int counterURL = 0;
            int counterShip = 0;

            // Clearing first keeps a repeated call from adding a second row with the same ship_id,
            // which the table's primary key would reject.
            PlayerShipsData.Clear();
            int tier;
            string name, type, nation;

            DataTable data = new DataTable();
            // The ship database is read from the database folder under the current working
            // directory on every call.
            data.ReadXml(Environment.CurrentDirectory + "\\database\\ships.xml");

            foreach (string item in ShipIDs)
            {
                // The ID is placed into the filter expression as it stands, with no quotes, so
                // only a matching row with that value is found.
                DataRow tempRow = data.Select("ship_id=" + item).FirstOrDefault();
                if (tempRow != null)
                {
                    name = tempRow["name"].ToString();
                    type = tempRow["type"].ToString();
                    // The tier text goes through a UInt16 conversion, so non-numeric or negative
                    // tier text throws here.
                    tier = Convert.ToUInt16(tempRow["tier"].ToString());
                    nation = tempRow["nation"].ToString();

                    DataRow newRow = PlayerShipsData.NewRow();
                    newRow["ship_id"] = item;
                    newRow["name"] = name;
                    newRow["type"] = type;
                    newRow["tier"] = tier;
                    newRow["nation"] = nation;
                    PlayerShipsData.Rows.Add(newRow);
                }
            }

            webClient = new WebClient();

            foreach (string item in _urlParts)
            {

                // The fields list limits the response to ship_id and six PvP values; %2C is an
                // encoded comma, and the ship_id value is one comma-joined group of IDs.
                _httpRequest = "https://api.worldofwarships."+_region+"/wows/ships/stats/?application_id=" + AppId + "&account_id=" + _playerID + "&ship_id=" + item + "&fields=ship_id%2Cpvp.battles%2Cpvp.frags%2Cpvp.max_damage_dealt%2Cpvp.wins%2Cpvp.losses%2Cpvp.damage_dealt";
                _httpAnswer = webClient.DownloadString(_httpRequest);

                jObject = JObject.Parse(_httpAnswer);

                // counterShip is the element's position inside this response and is reset to 0
                // after each group so the index paths start again at the first element.
                foreach (JToken get in jObject["data"][_playerID])
                {

                    _ship_id = jObject.SelectToken("data." + _playerID + "[" + counterShip + "].ship_id").ToString();
                    battles = (int)jObject.SelectToken("data." + _playerID + "[" + counterShip + "].pvp.battles");
                    frags = (int)jObject.SelectToken("data." + _playerID + "[" + counterShip + "].pvp.frags");
                    maxDamage = (int)jObject.SelectToken("data." + _playerID + "[" + counterShip + "].pvp.max_damage_dealt");
                    wins = (int)jObject.SelectToken("data." + _playerID + "[" + counterShip + "].pvp.wins");
                    losses = (int)jObject.SelectToken("data." + _playerID + "[" + counterShip + "].pvp.losses");
                    damage = (int)jObject.SelectToken("data." + _playerID + "[" + counterShip + "].pvp.damage_dealt");
                    // When battles is zero this ship's winrate and average stay empty.
                    _Winrate = string.Empty;
                    _averageDamage = string.Empty;
                    // Example: 30 wins in 50 battles gives "60.00", and 2500000 damage over 50
                    // battles gives "50000".
                    if (battles != 0)
                    {
                        _Winrate = ((wins * 100) / battles).ToString("0.00");
                    }

                    if (battles != 0)
                    {
                        _averageDamage = (damage / battles).ToString();
                    }

                    counterShip++;

                    // Only rows added in the first phase are updated; stats for a ship without a
                    // row are read and discarded.
                    DataRow dr = PlayerShipsData.Select("ship_id=" + _ship_id).FirstOrDefault();
                    if (dr != null)
                    {
                        dr["frags"] = frags;
                        dr["avg_dmg"] = _averageDamage;
                        dr["battles"] = battles;
                        dr["winrate"] = _Winrate;
                    }

                }
                counterShip = 0;
                counterURL++;
            }
            webClient.Dispose();
        }

        /// <summary>
        /// Splits ShipIDs into groups of at most 50 IDs joined by "%2C". When the 51st item of a
        /// group arrives, count is 50, so the finished group is stored and a new one starts. The
        /// separator goes after every item except the 50th, so full groups carry no trailing
        /// separator. Example: 120 IDs give groups of 50, 50 and 20, and the last group's trailing
        /// separator is trimmed below.
        /// </summary>
        public void CreateURLParts()
        {
            // 25 is only the starting capacity; the builder grows as IDs are appended.
            StringBuilder sb = new StringBuilder(25);
            string separator = "%2C";
            _urlParts = new System.Collections.ArrayList();

            int count = 0;
            int sizeArray = ShipIDs.Length;
            int part = 0;
            int currentCount = 0;

            foreach (string item in ShipIDs)
            {
                

                if (count > 49)
                {
                    count = 0;
                    _urlParts.Add(sb.ToString());
                    sb.Clear();
                    part++;
                    
                    
                }

                if (count <= 49 && currentCount <= sizeArray)
                {
                    sb.Append(item);
                    if(count < 49 && currentCount <= sizeArray)
                        sb.Append(separator);
                }
                count++;
                currentCount++;
            }

                //Remove separator of last row
                string tempFinal = sb.ToString();
                // With no ship IDs this adds one empty group, which still produces one request later.
                _urlParts.Add(tempFinal.EndsWith(separator) ? tempFinal.Remove(tempFinal.Length - separator.Length) : tempFinal);
        }

        /// <summary>
        /// Counts the finished table's rows by type; the filter texts must match the type values in
        /// ships.xml exactly, so it belongs after GetCommonShipData.
        /// </summary>
        public void GetShipCount()
        {
            BattleShips = PlayerShipsData.Select("type = 'Battleship'").Length;
            Destroyer = PlayerShipsData.Select("type = 'Destroyer'").Length;
            Cruiser = PlayerShipsData.Select("type = 'Cruiser'").Length;
            AirCarrier = PlayerShipsData.Select("type = 'AirCarrier'").Length;
        }

        /// <summary>
        /// Counts rows by nation using lower-case names, which must match the nation values in
        /// ships.xml; nations not listed here are not counted anywhere.
        /// </summary>
        public void GetRegionCount()
        {
            Commonwealth = PlayerShipsData.Select("nation = 'commonwealth'").Length;
            France = PlayerShipsData.Select("nation = 'france'").Length;
            Germany = PlayerShipsData.Select("nation = 'germany'").Length;
            Japan = PlayerShipsData.Select("nation = 'japan'").Length;
            Panasia = PlayerShipsData.Select("nation = 'panasia'").Length;
            Poland = PlayerShipsData.Select("nation = 'poland'").Length;
            UK = PlayerShipsData.Select("nation = 'uk'").Length;
            USA = PlayerShipsData.Select("nation = 'usa'").Length;
            USSR = PlayerShipsData.Select("nation = 'ussr'").Length;
        }
        
        /// <summary>
        /// Resets only the overall statistics; the clan tag, the division values and the ship table
        /// are left as they are.
        /// </summary>
        private void SetDefault()
        {
            Winrate = "No data";
            Battles = "No data";
            Average_Damage = "No data";
            AverageXP = "No data";
            MaximumDamage = "No data";
            MaximumXP = "No data";
            MaximumFrags = "No data";
            Accuracy = "No data";
        }

        /// <summary>
        /// frags and battles are int columns, while avg_dmg and winrate are strings so an empty
        /// string can stand for a ship with zero battles. The primary key on ship_id makes Rows.Add
        /// reject a duplicate ID and lets Rows.Find look rows up by ID.
        /// </summary>
        public void CreatePlayerDataTable()
        {
            DataTable table = new DataTable("PlayerShips");
            DataColumn[] columns = new DataColumn[9]{   new DataColumn("ship_id",typeof(string)),
                                                        new DataColumn("name",typeof(string)),
                                                        new DataColumn("type",typeof(string)),
                                                        new DataColumn("tier",typeof(int)),
                                                        new DataColumn("nation",typeof(string)),
                                                        new DataColumn("frags",typeof(int)),
                                                        new DataColumn("avg_dmg",typeof(string)),
                                                        new DataColumn("battles",typeof(int)),
                                                        new DataColumn("winrate", typeof(string))};

            table.Columns.AddRange(columns);
            table.PrimaryKey = new[] { table.Columns["ship_id"] };
            PlayerShipsData = table;

        }

        /// <summary>
        /// Requests the pvp_div2 statistics even for a hidden profile and then ignores them; hidden
        /// comes from the last GetPlayerData call, so that call must come first.
        /// </summary>
        public void GetDiv2()
        {
            webClient = new WebClient();
            jObject = new JObject();

            _httpRequest = "https://api.worldofwarships."+_region+"/wows/account/info/?application_id=" + AppId + "&account_id=" + _playerID + "&extra=statistics.pvp_div2";
            _httpAnswer = webClient.DownloadString(_httpRequest);

            jObject = JObject.Parse(_httpAnswer);

            int shots, battles, losses, xp, dmg, survived;
            if (!hidden)
            {
                float hits = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.main_battery.hits");
                shots = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.main_battery.shots");
                float win = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.wins");
                losses = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.losses");
                battles = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.battles");
                xp = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.xp");
                dmg = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.damage_dealt");
                float frags = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.frags");
                survived = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div2.survived_wins");

                // Values are guarded the same way as the overall ones, but accuracy has no " %"
                // suffix here. Example: 37 frags in 20 battles gives Div2AvgFrags "1.85", and with
                // zero battles the averages keep their old values.
                if (battles != 0)
                {
                    Div2Winrate = ((win * 100) / battles).ToString("0.00");
                }
                if (shots != 0)
                {
                    Div2Accuracy = ((hits * 100) / shots).ToString("0.00");
                }
                if (battles != 0)
                {
                    Div2AvgFrags = (frags / battles).ToString("0.00");
                }

                if (battles != 0)
                    Div2AvgDmg = (dmg / battles).ToString();

                if (battles != 0)
                    Div2AvgXP = (xp / battles).ToString();

                Div2Battles = battles.ToString();
                Div2SurvivedWins = survived.ToString();
                // frags is a float, so a whole number such as 12 prints as "12" with no decimals.
                Div2Frags = frags.ToString();
            }
            else
            {
                Div2Winrate = "hidden";
                Div2Accuracy = "hidden";
                Div2AvgFrags = "hidden";
                Div2AvgDmg = "hidden";
                Div2AvgXP = "hidden";
                Div2Battles = "hidden";
                Div2SurvivedWins = "hidden";
                Div2Frags = "hidden";
            }
            webClient.Dispose();
        }

        /// <summary>
        /// Does the same as GetDiv2 but reads the pvp_div3 statistics into the Div3 properties,
        /// with the same dependence on hidden and the same zero-battle and zero-shot guards.
        /// </summary>
        public void GetDiv3()
        {
            webClient = new WebClient();
            jObject = new JObject();

            _httpRequest = "https://api.worldofwarships."+_region+"/wows/account/info/?application_id=" + AppId + "&account_id=" + _playerID + "&extra=statistics.pvp_div3";
            _httpAnswer = webClient.DownloadString(_httpRequest);

            jObject = JObject.Parse(_httpAnswer);

            int shots, battles, losses, xp, dmg, survived;
            if (!hidden)
            {
                float hits = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.main_battery.hits");
                shots = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.main_battery.shots");
                float win = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.wins");
                losses = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.losses");
                battles = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.battles");
                xp = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.xp");
                dmg = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.damage_dealt");
                float frags = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.frags");
                survived = (int)jObject.SelectToken("data." + _playerID + ".statistics.pvp_div3.survived_wins");

                if (battles != 0)
                {
                    Div3Winrate = ((win * 100) / battles).ToString("0.00");
                }
                if (shots != 0)
                {
                    // Example: 900 hits from 3000 shots gives "30.00", again without a percent
                    // sign.
                    Div3Accuracy = ((hits * 100) / shots).ToString("0.00");
                }
                if (battles != 0)
                {
                    // Example: 45 frags in 30 battles gives "1.50", while Div3AvgDmg and Div3AvgXP
                    // below truncate by integer division.
                    Div3AvgFrags = (frags / battles).ToString("0.00");
                }

                if (battles != 0)
                    Div3AvgDmg = (dmg / battles).ToString();

                if (battles != 0)
                    Div3AvgXP = (xp / battles).ToString();

                Div3Battles = battles.ToString();
                Div3SurvivedWins = survived.ToString();
                Div3Frags = frags.ToString();
            }
            else
            {
                Div3Winrate = "hidden";
                Div3Accuracy = "hidden";
                Div3AvgFrags = "hidden";
                Div3AvgDmg = "hidden";
                Div3AvgXP = "hidden";
                Div3Battles = "hidden";
                Div3SurvivedWins = "hidden";
                Div3Frags = "hidden";
            }

            webClient.Dispose();
        }
    }
}

/*
 * Watches the game's replay folder for tempArenaInfo.json and turns each appearance of that file
 * into two lists of player and ship statistics. Construction resolves the folder and starts the
 * watcher, loading an already present file on a task; the file's creation runs Match_Start and its
 * deletion Match_End. A load reads the file into _jsonMatchData, takes map and mode from it, then
 * per vehicle calls the web API in a fixed order, passing results through shared fields that
 * CreateTeams copies into rows sent to the UI thread.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Net;
using System.Collections.Generic;

using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Just_a_Tool.pages.MatchMonitor
{
    class MatchMonitorViewModel : BaseViewModel
    {
        /// <summary>
        /// Created only once a replay folder is found; otherwise it stays null, which StopWatcher
        /// checks before disposing.
        /// </summary>
        private FileSystemWatcher watcher;

        private string _textBoxTop { get; set; }
        private string _textBoxTopColor { get; set; }

        /// <summary>
        /// Replay folder the watcher observes and GetJson reads from; set by CheckIfPathIsValid
        /// before WatchReplayFolder is called, since the watcher's Path comes from it.
        /// </summary>
        private string _workPath;
        private string _httpRequest;
        private string _httpAnswer;
        /// <summary>
        /// Raw text of tempArenaInfo.json, set by GetJson and parsed again by GetMapInfo and
        /// CreateTeams.
        /// </summary>
        private string _jsonMatchData;
        /// <summary>
        /// This field and those below carry one player's results from the request methods to
        /// CreateTeams; each call overwrites them, so they hold the previous player's values until
        /// replaced.
        /// </summary>
        private string _playerName;
        private string _playerWinRate;
        private string _playerAvgXP;
        private string _playerAvgDMG;
        private string _playerBattles;
        private string _shipName;
        private string _shipWinRate;
        private string _shipAvgXP;
        private string _shipAvgDMG;
        private string _shipBattles;

        private string _mapName { get; set; }
        private string _mapLogic { get; set; }

        MatchMonitorModel Model = new MatchMonitorModel();
        /// <summary>
        /// Replaced by a new WebClient at the start of each request method and disposed at its end.
        /// </summary>
        WebClient webClient;
        /// <summary>
        /// Captured on the thread that creates the page; CreateTeams uses Send to change the bound
        /// lists there, waiting for each change to finish.
        /// </summary>
        SynchronizationContext uiContext = SynchronizationContext.Current;

        readonly string AppId = "YOUR_APPLICATION_ID";
        /// <summary>
        /// Inserted after "api.worldofwarships." in every request URL; read once, so GameRegion
        /// must be set before the page is created, or ToString on the missing value throws.
        /// </summary>
        private string _region = Application.Current.Properties["GameRegion"].ToString();
        /// <summary>
        /// Replaces every stat of a hidden profile; CreateTeams compares the win rate against the
        /// same literal to skip the ship stats request.
        /// </summary>
        private string _hiddenProfile = "hidden";

        JObject jObject = new JObject();
        /// <summary>
        /// Held while a match is loaded, so the last match and a new one never build the teams
        /// through the shared fields at the same time.
        /// </summary>
        private readonly object _matchLock = new object();

        /// <summary>
        /// The lists are created before CheckIfPathIsValid because it may start Match_Last on a
        /// task that clears and fills them.
        /// </summary>
        public MatchMonitorViewModel()
        {
            TeamOne = new ObservableCollection<MatchPlayerData>();
            TeamTwo = new ObservableCollection<MatchPlayerData>();
            CheckIfPathIsValid();
        }

        /// <summary>
        /// MapName and Maplogic raise no change notice; they reach the screen only when
        /// concatenated into TextBoxTop.
        /// </summary>
        public string MapName { get; set; }
        public string Maplogic { get; set; }
        public ObservableCollection<MatchPlayerData> TeamOne { get; set; }
        public ObservableCollection<MatchPlayerData> TeamTwo { get; set; }
        /// <summary>
        /// Set from watcher and task threads as well as the UI thread; a notice is raised only when
        /// the text actually changes.
        /// </summary>
        public string TextBoxTop
        {
            get { return _textBoxTop; }
            set
            {
                if (_textBoxTop != value)
                {
                    _textBoxTop = value;
                    OnPropertyChanged("TextBoxTop");
                }
            }
        }
        public string TextBoxTopColor
        {
            get { return _textBoxTopColor; }
            set
            {
                if (_textBoxTopColor != value)
                {
                    _textBoxTopColor = value;
                    OnPropertyChanged("TextBoxTopColor");
                }
            }
        }

        /// <summary>
        /// Prefers "&lt;game path&gt;\replays". A Steam install instead has "\bin\clientrunner"
        /// removed from the stored path before "\replays" is added, when that folder exists.
        /// </summary>
        public void CheckIfPathIsValid()
        {
            if (!Directory.Exists(Application.Current.Properties["PathToWOWS"].ToString() + "\\replays"))
            {
                // With neither folder present no watcher is started and the status stays red;
                // nothing else in this class retries the search.
                if (Application.Current.Properties["PathToWOWS"].ToString().Contains("Steam")
                    && Directory.Exists(Application.Current.Properties["PathToWOWS"].ToString().Replace("\\bin\\clientrunner", "") + "\\replays"))
                {
                    _workPath = Application.Current.Properties["PathToWOWS"].ToString();
                    _workPath = _workPath.Replace("\\bin\\clientrunner", "");
                    _workPath += "\\replays";
                    TextBoxTop = "listening .........";
                    TextBoxTopColor = "AntiqueWhite";
                    WatchReplayFolder();
                }
                else
                {
                    TextBoxTop = "could not find WOWS directory or replays are not active ..... !!";
                    TextBoxTopColor = "Red";
                }
            }
            else
            {
                TextBoxTop = "listening .........";
                TextBoxTopColor = "AntiqueWhite";
                _workPath = Application.Current.Properties["PathToWOWS"].ToString() + "\\replays";
                WatchReplayFolder();
            }
        }

        public void WatchReplayFolder()
        {
            watcher = new FileSystemWatcher();
            // Only this one file name triggers events: its creation starts a full load, its
            // deletion only changes the status text.
            watcher.Created += new FileSystemEventHandler(Match_Start);
            watcher.Deleted += new FileSystemEventHandler(Match_End);
            watcher.Path = _workPath;
            watcher.Filter = "tempArenaInfo.json";
            // Events are raised on thread-pool threads, which is why the handlers lock and send
            // list changes through uiContext.
            watcher.EnableRaisingEvents = true;

            // A file already present is loaded at once on a task, so page creation is not held up
            // by the wait and the web requests.
            if (File.Exists(_workPath + "\\tempArenaInfo.json"))
            {
                Task.Run(() => Match_Last());
            }
        }

        public void StopWatcher()
        {
            if (watcher != null)
                watcher.Dispose();
        }
        /// <summary>
        /// Runs on a watcher thread. The steps must stay in order: map info and teams both parse
        /// the JSON that GetMatchData reads. A failed read or request is shown in the status text,
        /// since an exception on the watcher thread would end the program.
        /// </summary>
        public void Match_Start(object sender, FileSystemEventArgs e)
        {
            lock (_matchLock)
            {
                try
                {
                    // The status moves from loading to map and mode after GetMapInfo, or to the
                    // error text if any step, including any player's request, throws.
                    TextBoxTop = "..... match startet, collecting data";
                    TextBoxTopColor = "Green";
                    GetMatchData();
                    GetMapInfo();
                    TextBoxTop = MapName + " - " + Maplogic;
                    TextBoxTopColor = "Green";
                    CreateTeams();
                }
                catch (Exception)
                {
                    TextBoxTop = "could not load the match data ..... !!";
                    TextBoxTopColor = "Red";
                }
            }
        }
        /// <summary>
        /// Same steps as Match_Start with a different first status; a Created event arriving
        /// meanwhile waits on the same lock.
        /// </summary>
        public void Match_Last()
        {
            lock (_matchLock)
            {
                try
                {
                    TextBoxTop = "...display the last match!";
                    TextBoxTopColor = "Green";
                    GetMatchData();
                    GetMapInfo();
                    TextBoxTop = MapName + " - " + Maplogic;
                    TextBoxTopColor = "Green";
                    CreateTeams();
                }
                catch (Exception)
                {
                    TextBoxTop = "could not load the match data ..... !!";
                    TextBoxTopColor = "Red";
                }
            }
        }

        public void Match_End(object sender, FileSystemEventArgs e)
        {
            // Takes no lock and loads nothing, so the ended match's teams stay listed; before any
            // load MapName and Maplogic are null, giving " -  Match Over. Listening for the next
            // match ......".
            TextBoxTop = MapName + " - " + Maplogic + " Match Over. Listening for the next match ......";
            TextBoxTopColor = "AntiqueWhite";
        }

        public void GetMatchData()
        {
            GetJson();
        }

        public void GetJson()
        {
            // Blocks the calling thread for two seconds after the event, while _matchLock is held,
            // before the file is opened.
            Thread.Sleep(2000);
            // A missing or locked file throws here, and the caller's catch shows the red status.
            StreamReader reader = new StreamReader(_workPath + "\\tempArenaInfo.json");
            _jsonMatchData = reader.ReadToEnd();
            reader.Dispose();
            reader.Close();
        }

        public void GetMapInfo()
        {
            JObject jObject = JObject.Parse(_jsonMatchData);
            // Drops the first three characters of mapDisplayName; a shorter name makes Remove
            // throw, reported through the caller's catch.
            MapName = jObject.SelectToken("mapDisplayName").ToString().Remove(0, 3);
            Maplogic = jObject.SelectToken("gameLogic").ToString();
        }

        /// <summary>
        /// Runs one web request per player in turn: id lookup, account stats, ship name, and ship
        /// stats when the profile is visible. Each result passes through shared fields, so two runs
        /// at the same time would mix their players; Match_Start and Match_Last hold _matchLock.
        /// </summary>
        public void CreateTeams()
        {

            string _playerRelation;
            string _playerShipId;
            string _playerId;
            int _vehiclesCount = 0;

            jObject = JObject.Parse(_jsonMatchData);

            // Both lists are cleared synchronously on the UI thread before any new row is added,
            // so no player of the previous match remains.
            if (TeamOne != null)
            {
                uiContext.Send(x => TeamOne.Clear(), null);
                uiContext.Send(x => TeamTwo.Clear(), null);
            }

            // Count of all Ships in the match
            foreach (var Ships in jObject["vehicles"])
            {
                // Parsed again on every pass because the request calls below replace the shared
                // jObject; without it the second vehicle would be looked up in the last API
                // answer.
                jObject = JObject.Parse(_jsonMatchData);
                // The loop variable is not read; _vehiclesCount indexes the same array, so pass n
                // reads the name, relation and shipId of vehicles[n].
                _playerName = jObject.SelectToken("vehicles.[" + _vehiclesCount + "].name").ToString();
                _playerRelation = jObject.SelectToken("vehicles.[" + _vehiclesCount + "].relation").ToString();
                _playerShipId = jObject.SelectToken("vehicles.[" + _vehiclesCount + "].shipId").ToString();
                _playerId = GetPlayerID(_playerName);
                // The order matters: GetPlayerData sets _playerWinRate, which gates the ship stats
                // call, and GetShipName sets _shipName, which GetPlayerShip checks.
                GetPlayerData(_playerId);
                GetShipName(_playerShipId);
                // For a hidden profile the ship stats keep the "hidden" value set by
                // GetPlayerData.
                if (_playerWinRate != "hidden")
                    GetPlayerShip(_playerId, _playerShipId);

                if (_playerRelation == "1" || _playerRelation == "0")
                {
                    // The lambda reads the shared fields when it runs; Send waits for it, so the
                    // row is built before the next pass overwrites them.
                    uiContext.Send(x => TeamOne.Add(new MatchPlayerData()
                    {
                        PlayerName = _playerName,
                        PlayerWinRate = _playerWinRate,
                        PlayerAvgXP = _playerAvgXP,
                        PlayerAvgDMG = _playerAvgDMG,
                        PlayerBattles = _playerBattles,
                        ShipName = _shipName,
                        ShipWinRate = _shipWinRate,
                        ShipAvgXP = _shipAvgXP,
                        ShipAvgDMG = _shipAvgDMG,
                        ShipBattles = _shipBattles
                    }), null);
                }
                else
                {
                    uiContext.Send(x => TeamTwo.Add(new MatchPlayerData()
                    {
                        PlayerName = _playerName,
                        PlayerWinRate = _playerWinRate,
                        PlayerAvgXP = _playerAvgXP,
                        PlayerAvgDMG = _playerAvgDMG,
                        PlayerBattles = _playerBattles,
                        ShipName = _shipName,
                        ShipWinRate = _shipWinRate,
                        ShipAvgXP = _shipAvgXP,
                        ShipAvgDMG = _shipAvgDMG,
                        ShipBattles = _shipBattles
                    }), null);
                }

                _vehiclesCount++;
            }
        }

        /// <summary>
        /// Sets player stats fields, or marks all player and ship stats "hidden". An error status
        /// also counts as hidden. Averages use integer division, e.g. 1,234,567 damage over 250
        /// battles gives 4938. With zero battles the rates and averages are "no data".
        /// </summary>
        public void GetPlayerData(string id)
        {
            int _playerXPmax;
            int _playerXP;
            int _playerBattlesCount;
            int _playerFrags;
            int _playerMaxFrags;
            int _playerMaxDamage;
            int _playerWins;
            int _playerLosses;
            int _playerDamage;
            string _hidden_player_id = string.Empty;
            string _hidden_player_bool = string.Empty;
            // Prefix for the player's stats in the response, e.g. id 1234 gives
            // "data.1234.statistics.pvp." followed by names such as "battles".
            string _playerDataJSON = "data." + id + ".statistics.pvp.";
            string _playerHiddenStatus = string.Empty;

            webClient = new WebClient();
            _httpRequest = "https://api.worldofwarships." + _region + "/wows/account/info/?application_id="
                            + AppId + "&account_id=" + id;
            // A network or HTTP failure throws here and ends the whole team build through the
            // caller's catch.
            _httpAnswer = webClient.DownloadString(_httpRequest);
            jObject = JObject.Parse(_httpAnswer);

            // On an error status _playerHiddenStatus stays empty, not null, so the branch below
            // sets _hidden_player_bool to "True".
            if (jObject.SelectToken("status").ToString() == "error")
            {
            }
            else
            {
                _playerHiddenStatus = jObject.SelectToken("meta.hidden").ToString();
            }

            if (_playerHiddenStatus == null)
            {
            }
            else
            {
                if (jObject.SelectToken("status").ToString() != "error")
                {
                    _hidden_player_id = jObject.SelectToken("meta.hidden").ToString();
                    // hidden_profile is a JSON boolean, and its ToString gives "True" or "False",
                    // which the check below compares.
                    _hidden_player_bool = jObject.SelectToken("data." + id + ".hidden_profile").ToString();
                }
                else
                {
                    _hidden_player_bool = "True";
                }

            }

            /* Check if the Player is Hidden or Dead */
            if (_hidden_player_id == id || _hidden_player_bool == "True")
            {
                // Ship stats are set here too, because CreateTeams skips GetPlayerShip when the
                // win rate is "hidden".
                _playerWinRate = _hiddenProfile;
                _playerAvgXP = _hiddenProfile;
                _playerAvgDMG = _hiddenProfile;
                _playerBattles = _hiddenProfile;
                _shipWinRate = _hiddenProfile;
                _shipAvgXP = _hiddenProfile;
                _shipAvgDMG = _hiddenProfile;
                _shipBattles = _hiddenProfile;
                webClient.Dispose();
            }
            else
            {
                // Each cast throws if the field is missing or null or does not fit in an int; the
                // caller's catch then reports the whole load as failed.
                _playerXPmax = (int)jObject.SelectToken(_playerDataJSON + "max_xp");
                _playerXP = (int)jObject.SelectToken(_playerDataJSON + "xp");
                _playerBattlesCount = (int)jObject.SelectToken(_playerDataJSON + "battles");
                _playerFrags = (int)jObject.SelectToken(_playerDataJSON + "frags");
                _playerMaxFrags = (int)jObject.SelectToken(_playerDataJSON + "max_frags_battle");
                _playerMaxDamage = (int)jObject.SelectToken(_playerDataJSON + "max_damage_dealt");
                _playerWins = (int)jObject.SelectToken(_playerDataJSON + "wins");
                _playerLosses = (int)jObject.SelectToken(_playerDataJSON + "losses");
                _playerDamage = (int)jObject.SelectToken(_playerDataJSON + "damage_dealt");
                #region player data modification

                float _playerWinRateTmp;
                // Defaults stay when the count is zero, which each of the three guards below tests
                // separately.
                _playerWinRate = "no data";
                _playerAvgDMG = "no data";
                _playerAvgXP = "no data";
                if (_playerBattlesCount != 0)
                {
                    // Float division formatted with two decimals in the current culture, e.g.
                    // 1,312 wins in 2,500 battles gives 52.48.
                    _playerWinRateTmp = 100.0F * _playerWins / _playerBattlesCount;
                    _playerWinRate = _playerWinRateTmp.ToString("0.00");
                }

                if (_playerBattlesCount != 0)
                    _playerAvgDMG = (_playerDamage / _playerBattlesCount).ToString();

                if (_playerBattlesCount != 0)
                    _playerAvgXP = (_playerXP / _playerBattlesCount).ToString();

                _playerBattles = _playerBattlesCount.ToString();

                #endregion

                webClient.Dispose();
            }
        }

        public void GetShipName(string shid)
        {
            webClient = new WebClient();
            // fields=name cuts the answer down to the name, read from data.<ship id>.name.
            _httpRequest = "https://api.worldofwarships." + _region + "/wows/encyclopedia/ships/?application_id="
                            + AppId + "&ship_id=" + shid + "&fields=name";
            _httpAnswer = webClient.DownloadString(_httpRequest);
            jObject = JObject.Parse(_httpAnswer);

            // A ship absent from the answer gives a null token whose ToString throws; "no data"
            // then also makes GetPlayerShip skip all ship stats.
            try
            {
                _shipName = jObject.SelectToken("data." + shid + ".name").ToString();
            }
            catch (Exception)
            {
                _shipName = "no data";
            }


            Byte[] encBytes = System.Text.Encoding.Default.GetBytes(_shipName);
            _shipName = System.Text.Encoding.UTF8.GetString(encBytes);

            webClient.Dispose();
        }

        /// <summary>
        /// Ship figures for one player; a ship named "no data" gives "no data" for every ship stat.
        /// With zero battles, or no data for the account, the battle count is 0 and the rates are
        /// "no data".
        /// </summary>
        public void GetPlayerShip(string id, string shid)
        {
            #region Player Stats
            // Each count stays 0 unless the API value is above zero, so a missing, null or zero
            // field counts as 0.
            int shipBattles = 0;
            int shipWins = 0;
            int shipLosses = 0;
            int shipDamage = 0;
            int shipXP = 0;
            #endregion



            webClient = new WebClient();
            // fields limits the answer to the ship id and the pvp battles, wins, losses, damage
            // and xp; %2C is an encoded comma.
            _httpRequest = "https://api.worldofwarships." + _region + "/wows/ships/stats/?application_id="
                            + AppId + "&account_id=" + id
                            + "&ship_id=" + shid
                            + "&fields=ship_id%2Cpvp.battles%2Cpvp.wins%2Cpvp.losses%2Cpvp.damage_dealt%2Cpvp.xp";
            _httpAnswer = webClient.DownloadString(_httpRequest);
            jObject = JObject.Parse(_httpAnswer);

            if (_shipName != "no data")
            {
                // data.<account id>[0] is the first entry of the ship list; casting to int? turns
                // a missing token into null, and null > 0 is false.
                if ((int?)jObject.SelectToken("data." + id + "[0].pvp.battles") > 0)
                {
                    shipBattles = (int)jObject.SelectToken("data." + id + "[0].pvp.battles");
                }

                if ((int?)jObject.SelectToken("data." + id + "[0].pvp.wins") > 0)
                {
                    shipWins = (int)jObject.SelectToken("data." + id + "[0].pvp.wins");
                }

                if ((int?)jObject.SelectToken("data." + id + "[0].pvp.losses") > 0)
                {
                    shipLosses = (int)jObject.SelectToken("data." + id + "[0].pvp.losses");
                }

                if ((int?)jObject.SelectToken("data." + id + "[0].pvp.damage_dealt") > 0)
                {
                    shipDamage = (int)jObject.SelectToken("data." + id + "[0].pvp.damage_dealt");
                }

                if ((int?)jObject.SelectToken("data." + id + "[0].pvp.xp") > 0)
                {
                    shipXP = (int)jObject.SelectToken("data." + id + "[0].pvp.xp");
                }

                _shipBattles = shipBattles.ToString();
                _shipWinRate = "no data";
                _shipAvgDMG = "no data";
                _shipAvgXP = "no data";

                if (shipBattles != 0)
                {
                    // E.g. 30 wins in 57 battles gives 52.63; 3,420,000 damage over 57 battles
                    // gives 60000 by integer division.
                    _shipWinRate = (100.0F * shipWins / shipBattles).ToString("0.00");
                }

                if (shipBattles != 0)
                    _shipAvgDMG = (shipDamage / shipBattles).ToString();

                if (shipBattles != 0)
                    _shipAvgXP = (shipXP / shipBattles).ToString();
            }
            else
            {
                _shipBattles = "no data";
                _shipWinRate = "no data";
                _shipAvgDMG = "no data";
                _shipAvgXP = "no data";
            }

            webClient.Dispose();
        }

        /// <summary>
        /// Searches accounts by name and returns the first hit's account_id as text, or an empty
        /// string on an error status or zero hits.
        /// </summary>
        public string GetPlayerID(string playerName)
        {
            string _playerID = string.Empty;
            int player_count = 0;

            webClient = new WebClient();

            jObject = new JObject();


            _httpRequest = "https://api.worldofwarships." + _region + "/wows/account/list/?application_id="
                            + AppId + "&search=" + playerName;
            _httpAnswer = webClient.DownloadString(_httpRequest);
            webClient.Dispose();
            jObject = JObject.Parse(_httpAnswer);
            if (jObject.SelectToken("status").ToString() != "error")
            {
                player_count = (int)jObject.SelectToken("meta.count");

            }

            string _error_check = (string)jObject.SelectToken("status");

            if (_error_check == "error")
            {
            }
            else
            {

                if (player_count == 0)
                {
                }
                else if (player_count > 0) // Right or Wrong Player
                {
                    // The first entry of data is taken without comparing its name to playerName.
                    _playerID = jObject.SelectToken("data.[0].account_id").ToString();
                    return _playerID;
                }
            }
            return _playerID;
        }
        /// <summary>
        /// Row type for one player; CreateTeams fills all ten properties from the shared fields at
        /// the moment of the Send.
        /// </summary>
        public class MatchPlayerData
        {
            public MatchPlayerData()
            {

            }

            public string PlayerName { get; set; }
            public string PlayerWinRate { get; set; }
            public string PlayerAvgXP { get; set; }
            public string PlayerAvgDMG { get; set; }
            public string PlayerBattles { get; set; }

            public string ShipName { get; set; }
            public string ShipWinRate { get; set; }
            public string ShipAvgXP { get; set; }
            public string ShipAvgDMG { get; set; }
            public string ShipBattles { get; set; }
        }
    }
}

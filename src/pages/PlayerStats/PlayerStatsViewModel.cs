/*
 * Backs a WPF page that shows World of Warships player statistics. Typing a name runs an account
 * search against the public API and lists up to ten matching nicknames. The search command then
 * loads the chosen player's overall, division-2 and division-3 stats from a PlayerStatsModel into
 * bindable string properties. When Model.hidden is false, ship data loads through a chain of
 * awaited steps that update a progress label, fill a ship table and refill two pie charts of
 * ship-type and region counts. The Model, the canExecute flag and the chart series built in the
 * constructor are shared by these steps, and the series are addressed by position, so their order
 * here must match the indexes used when refilling.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Net;
using System.Threading.Tasks;
using System;
using System.Windows;
using System.Windows.Input;
using LiveCharts;
using LiveCharts.Defaults;
using LiveCharts.Wpf;
using Newtonsoft.Json.Linq;

namespace Just_a_Tool.pages.PlayerStats
{
    class PlayerStatsViewModel : BaseViewModel
    {
        /// <summary>
        /// Private auto-properties used as backing storage. The public wrappers below raise
        /// OnPropertyChanged under their own names, so the view updates only when the public
        /// property is assigned, not when one of these is written directly.
        /// </summary>
        private bool _PlayerSearchPopupVisible { get; set; }
        private string _playerSearchTextBox { get; set; }
        private string _ProgressBarVisible { get; set; }
        private string _winrate { get; set; }
        private string _playerName { get; set; }
        private string _battles { get; set; }
        private string _averageDamage { get; set; }
        private string _maximumDamage { get; set; }
        private string _maximumFrags { get; set; }
        private string _accuracy { get; set; }
        private string _averageXP { get; set; }
        private string _maximumXP { get; set; }
        private string _progressBarStatusLabel { get; set; }
        private string _clanTag { get; set; }
        private string _div2Battles { get; set; }
        private string _div2Winrate { get; set; }
        private string _div2AvgDmg { get; set; }
        private string _div2Accuracy { get; set; }
        private string _div2Frags { get; set; }
        private string _div2AvgFrags { get; set; }
        private string _div2AvgXP { get; set; }
        private string _div2SurvivedWins { get; set; }
        private string _div3Battles { get; set; }
        private string _div3Winrate { get; set; }
        private string _div3AvgDmg { get; set; }
        private string _div3Accuracy { get; set; }
        private string _div3Frags { get; set; }
        private string _div3AvgFrags { get; set; }
        private string _div3AvgXP { get; set; }
        private string _div3SurvivedWins { get; set; }
        /// <summary>
        /// Ship-type and region counts. Their public getters have no setters and raise no
        /// notifications, so GetPlayerShipData writes these fields directly and then rebuilds the
        /// chart values itself.
        /// </summary>
        private int _battleShips { get; set; }
        private int _destroyer { get; set; }
        private int _cruiser { get; set; }
        private int _airCarrier { get; set; }
        private int _commonwealth { get; set; }
        private int _france { get; set; }
        private int _germany { get; set; }
        private int _japan { get; set; }
        private int _panasia { get; set; }
        private int _poland { get; set; }
        private int _uk { get; set; }
        private int _usa { get; set; }
        private int _ussr { get; set; }
        private double _progressBarvalue { get; set; }
        private System.Data.DataTable _playerShipsData { get; set; }
        /// <summary>
        /// Starts true, so the search command is usable at once. Only GetPlayerShipData changes it,
        /// and the branch that skips the ship load leaves it as it is.
        /// </summary>
        private bool canExecute = true;

        public PlayerStatsViewModel()
        {
            System.GC.Collect();
            // Initial view state: the suggestion popup is closed and the progress bar is at zero
            // and hidden.
            _PlayerSearchPopupVisible = false;
            _progressBarvalue = 0;
            _ProgressBarVisible = "hidden";
            Player = new ObservableCollection<Players>();
            // canExecute is false while GetPlayerShipData loads, so no other player is picked
            // while the Model is still being filled.
            PlayerSearchButtonClick = new RelayCommand(GetPlayerDataAfterClick,param => canExecute);
            // Each pie holds exactly one ObservableValue, read from the count getters, which are
            // still zero because no player is loaded yet. GetPlayerShipData relies on this order
            // (Battleships, Cruiser, Destroyer, Aircarrier) by index, refilling DonutChart[1] with
            // Cruiser and DonutChart[2] with Destroyer.
            DonutChart = new LiveCharts.SeriesCollection()
            {
                new PieSeries
                {
                    Title = "Battleships",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(BattleShips)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "Cruiser",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(Cruiser)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "Destroyer",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(Destroyer)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "Aircarrier",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(AirCarrier)},
                    DataLabels = true
                }
            };

            // Nine region series in a fixed order. GetPlayerShipData clears indexes 0 to 8 and
            // refills them by position, so adding, removing or reordering a series here needs the
            // same change there.
            DonutChartRegion = new LiveCharts.SeriesCollection()
            {
                new PieSeries
                {
                    Title = "Commonwealth",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(Commonwealth)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "France",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(France)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "Germany",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(Germany)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "Japan",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(Japan)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "Panasia",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(Panasia)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "Poland",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(Poland)},
                    DataLabels = true
                },
                new PieSeries
                {
                    Title = "UK",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(UK)},
                    DataLabels = true
                },
                new PieSeries()
                {
                    Title = "USA",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(USA)},
                    DataLabels = true
                },
                new PieSeries()
                {
                    Title = "USSR",
                    Values = new ChartValues<ObservableValue>() {new ObservableValue(USSR)},
                    DataLabels = true
                }
            };
            // The property and its field both start as empty tables, so a bound grid sees an empty
            // table rather than null before any player is loaded. The second line replaces the
            // first table without raising a notification.
            PlayerShipsData = new System.Data.DataTable();
            _playerShipsData = new DataTable();
        }

        /// <summary>
        /// The command parameter is passed to GetPlayerDataAfterClick, which turns it into the
        /// player name with ToString.
        /// </summary>
        public ICommand PlayerSearchButtonClick { get; set; }

        //Here we define the regular stats
        public string Winrate
        {
            get { return _winrate; }
            set
            {
                // Plain string equality, so reassigning identical text raises no PropertyChanged,
                // and reloading the same player leaves unchanged values untouched in the view. The
                // other string properties follow the same pattern.
                if (_winrate != value)
                {
                    _winrate = value;
                    OnPropertyChanged("Winrate");
                }
            }
        }

        public string PlayerName
        {
            get { return _playerName; }
            set
            {
                if (_playerName != value)
                {
                    _playerName = value;
                    OnPropertyChanged("PlayerName");
                }
            }
        }

        public string Battles
        {
            get { return _battles; }
            set
            {
                if (_battles != value)
                {
                    _battles = value;
                    OnPropertyChanged("Battles");
                }
            }
        }

        public string AverageDamage
        {
            get { return _averageDamage; }
            set
            {
                if (_averageDamage != value)
                {
                    _averageDamage = value;
                    OnPropertyChanged("AverageDamage");
                }
            }
        }

        public string MaximumDamage
        {
            get { return _maximumDamage; }
            set
            {
                if (_maximumDamage != value)
                {
                    _maximumDamage = value;
                    OnPropertyChanged("MaximumDamage");
                }
            }
        }

        public string MaximumFrags
        {
            get { return _maximumFrags; }
            set
            {
                if (_maximumFrags != value)
                {
                    _maximumFrags = value;
                    OnPropertyChanged("MaximumFrags");
                }
            }
        }

        public string Accuracy
        {
            get { return _accuracy; }
            set
            {
                if (_accuracy != value)
                {
                    _accuracy = value;
                    OnPropertyChanged("Accuracy");
                }
            }
        }

        public string AverageXP
        {
            get { return _averageXP; }
            set
            {
                if (_averageXP != value)
                {
                    _averageXP = value;
                    OnPropertyChanged("AverageXP");
                }
            }
        }

        public string MaximumXP
        {
            get { return _maximumXP; }
            set
            {
                if (_maximumXP != value)
                {
                    _maximumXP = value;
                    OnPropertyChanged("MaximumXP");
                }
            }
        }


        /// <summary>
        /// Status text for the ship load. GetPlayerShipData sets it before each step, so the view
        /// shows which step is running.
        /// </summary>
        public string ProgressBarStatusLabel
        {
            get { return _progressBarStatusLabel; }
            set
            {
                if (_progressBarStatusLabel != value)
                {
                    _progressBarStatusLabel = value;
                    OnPropertyChanged("ProgressBarStatusLabel");
                }
            }
        }

        public string ClanTag
        {
            get { return _clanTag; }
            set
            {
                if (_clanTag != value)
                {
                    _clanTag = value;
                    OnPropertyChanged("ClanTag");
                }
            }
        }

        /// <summary>
        /// Division stats, filled from the results of Model.GetDiv2 in GetPlayerDataAfterClick. The
        /// Div3 group below mirrors this one.
        /// </summary>
        public string Div2Battles
        {
            get { return _div2Battles; }
            set
            {
                if (_div2Battles != value)
                {
                    _div2Battles = value;
                    OnPropertyChanged("Div2Battles");
                }
            }
        }

        public string Div2Winrate
        {
            get { return _div2Winrate; }
            set
            {
                if (_div2Winrate != value)
                {
                    _div2Winrate = value;
                    OnPropertyChanged("Div2Winrate");
                }
            }
        }

        public string Div2AvgDmg
        {
            get { return _div2AvgDmg; }
            set
            {
                if (_div2AvgDmg != value)
                {
                    _div2AvgDmg = value;
                    OnPropertyChanged("Div2AvgDmg");
                }
            }
        }

        public string Div2Accuracy
        {
            get { return _div2Accuracy; }
            set
            {
                if (_div2Accuracy != value)
                {
                    _div2Accuracy = value;
                    OnPropertyChanged("Div2Accuracy");
                }
            }
        }

        public string Div2Frags
        {
            get { return _div2Frags; }
            set
            {
                if (_div2Frags != value)
                {
                    _div2Frags = value;
                    OnPropertyChanged("Div2Frags");
                }
            }
        }

        public string Div2AvgFrags
        {
            get { return _div2AvgFrags; }
            set
            {
                if (_div2AvgFrags != value)
                {
                    _div2AvgFrags = value;
                    OnPropertyChanged("Div2AvgFrags");
                }
            }
        }

        public string Div2AvgXP
        {
            get { return _div2AvgXP; }
            set
            {
                if (_div2AvgXP != value)
                {
                    _div2AvgXP = value;
                    OnPropertyChanged("Div2AvgXP");
                }
            }
        }

        public string Div2SurvivedWins
        {
            get { return _div2SurvivedWins; }
            set
            {
                if (_div2SurvivedWins != value)
                {
                    _div2SurvivedWins = value;
                    OnPropertyChanged("Div2SurvivedWins");

                }

            }
        }


        public string Div3Battles
        {
            get { return _div3Battles; }
            set
            {
                if (_div3Battles != value)
                {
                    _div3Battles = value;
                    OnPropertyChanged("Div3Battles");
                }
            }
        }

        public string Div3Winrate
        {
            get { return _div3Winrate; }
            set
            {
                if (_div3Winrate != value)
                {
                    _div3Winrate = value;
                    OnPropertyChanged("Div3Winrate");
                }
            }
        }

        public string Div3AvgDmg
        {
            get { return _div3AvgDmg; }
            set
            {
                if (_div3AvgDmg != value)
                {
                    _div3AvgDmg = value;
                    OnPropertyChanged("Div3AvgDmg");
                }
            }
        }

        public string Div3Accuracy
        {
            get { return _div3Accuracy; }
            set
            {
                if (_div3Accuracy != value)
                {
                    _div3Accuracy = value;
                    OnPropertyChanged("Div3Accuracy");
                }
            }
        }

        public string Div3Frags
        {
            get { return _div3Frags; }
            set
            {
                if (_div3Frags != value)
                {
                    _div3Frags = value;
                    OnPropertyChanged("Div3Frags");
                }
            }
        }

        public string Div3AvgFrags
        {
            get { return _div3AvgFrags; }
            set
            {
                if (_div3AvgFrags != value)
                {
                    _div3AvgFrags = value;
                    OnPropertyChanged("Div3AvgFrags");
                }
            }
        }

        public string Div3AvgXP
        {
            get { return _div3AvgXP; }
            set
            {
                if (_div3AvgXP != value)
                {
                    _div3AvgXP = value;
                    OnPropertyChanged("Div3AvgXP");
                }
            }
        }

        public string Div3SurvivedWins
        {
            get { return _div3SurvivedWins; }
            set
            {
                if (_div3SurvivedWins != value)
                {
                    _div3SurvivedWins = value;
                    OnPropertyChanged("Div3SurvivedWins");
                }
            }
        }


        /// <summary>
        /// Read-only. The values come only from the backing fields set in GetPlayerShipData.
        /// Because no notification is raised, the charts show them through separate ObservableValue
        /// objects that are rebuilt there.
        /// </summary>
        public int BattleShips
        {
            get { return _battleShips; }
        }

        public int Destroyer
        {
            get { return _destroyer; }
        }

        public int Cruiser
        {
            get { return _cruiser; }

        }

        public int AirCarrier
        {
            get { return _airCarrier; }
        }

        /// <summary>
        /// Region counts, one per series in DonutChartRegion and in the same order as that
        /// collection.
        /// </summary>
        public int Commonwealth
        {
            get { return _commonwealth; }
        }
        public int France
        {
            get { return _france; }
        }
        public int Germany
        {
            get { return _germany; }
        }
        public int Japan
        {
            get { return _japan; }
        }
        public int Panasia
        {
            get { return _panasia; }

        }
        public int Poland
        {
            get { return _poland; }
            
        }
        public int UK
        {
            get { return _uk; }
        }
        public int USA
        {
            get { return _usa; }

        }
        public int USSR
        {
            get { return _ussr; }
        }

        public double ProgressBarValue
        {
            get { return _progressBarvalue; }
            set
            {
                if (_progressBarvalue != value)
                {
                    _progressBarvalue = value;
                    OnPropertyChanged("ProgressBarValue");
                }
            }
        }

        /// <summary>
        /// Assigned once in the constructor. Later loads change each series' Values in place
        /// instead of replacing these collections, so bindings to them stay attached to the same
        /// objects.
        /// </summary>
        public SeriesCollection DonutChart { get; set; }
        public SeriesCollection DonutChartRegion { get; set; }

        public DataTable PlayerShipsData
        {
            get { return _playerShipsData; }
            set
            {
                // This compares DataTable references. If the Model hands back the same table
                // instance as before, no PropertyChanged is raised, and row changes reach the view
                // only through the table's own change events.
                if (_playerShipsData != value)
                {
                    _playerShipsData = value;
                    OnPropertyChanged("PlayerShipsData");
                }
            }
        }

        /// <summary>
        /// Sent as the application_id query parameter on every account search request.
        /// </summary>
        private string AppId = "YOUR_APPLICATION_ID";
        /// <summary>
        /// Field initializers run before the constructor body, so the "GameRegion" entry must
        /// already be in Application.Current.Properties when this view model is created. Its text
        /// becomes the domain suffix of the API host; for example, a value of "eu" gives
        /// api.worldofwarships.eu.
        /// </summary>
        private string Region = Application.Current.Properties["GameRegion"].ToString();
        /// <summary>
        /// One model is shared by the synchronous lookups in GetPlayerDataAfterClick and by the
        /// ship load in GetPlayerShipData, which reads what those lookups left in it.
        /// </summary>
        private PlayerStatsModel Model = new PlayerStatsModel();
        private WebClient webClient;
        private string HttpRequest;
        private string HttpAnswer;
        /// <summary>
        /// Index into the search result array. It is reset to 0 on every text change and caps the
        /// list at ten suggestions.
        /// </summary>
        private int counter = 0;

        /// <summary>
        /// TextBox "on typing" query
        /// first off if the length of the input string is lower then 3 we collapse the results
        /// else we query against wows itself
        /// </summary>
        public string PlayerSearchTextBox
        {
            get { return _playerSearchTextBox; }
            set
            {
                // The setter does work on every assignment, including the reset to an empty string
                // in GetPlayerDataAfterClick. The value must not be null, because its Length is
                // read below.
                _playerSearchTextBox = value;
                OnPropertyChanged("PlayerSearchTextBox");

                int SearchTermLenght = value.Length;
                counter = 0;
                // Two characters or fewer only close the popup. The Player list is not cleared
                // here, so typing "abc" and then "ab" hides the old suggestions but keeps them in
                // the collection until the next search of three or more characters.
                if (SearchTermLenght <= 2 && PlayerSearchPopupVisible)
                    PlayerSearchPopupVisible = false;

                if (SearchTermLenght > 2)
                {
                    Player.Clear();
                    PlayerSearchPopupVisible = true;
                    // The download is synchronous, so the setter, and the keystroke that triggered
                    // it, waits for the HTTP reply. The client is disposed in finally even when
                    // DownloadString throws, and the exception still leaves the setter.
                    webClient = new WebClient();
                    // The search term is URL-escaped, so spaces or symbols in a name can't break
                    // the query string.
                    HttpRequest = "https://api.worldofwarships." + Region + "/wows/account/list/?application_id=" + AppId + "&search=" + Uri.EscapeDataString(value) + "";
                    try
                    {
                        HttpAnswer = webClient.DownloadString(HttpRequest);
                    }
                    finally
                    {
                        webClient.Dispose();
                    }
                    // The reply is parsed into the jObject field. If the reply has no data member,
                    // the lookup yields null and no suggestions are added.
                    jObject = JObject.Parse(HttpAnswer);
                    JArray array = (JArray)jObject["data"];
                    if (array != null)
                    {
                        foreach (var item in jObject["data"])
                        {
                            // The check runs before each add, with counter starting at 0, so items
                            // 0 to 9 are added and the eleventh item breaks the loop.
                            if (counter == 10)
                                break;

                            // The nickname is read by path with counter as the array index. This
                            // matches the current item because counter starts at 0 and rises by
                            // one per item.
                            string nickname = jObject.SelectToken(("data.[" + counter + "].nickname")).ToString();
                            Player.Add(new Players()
                            {
                                PlayerName = nickname
                            });
                            counter++;
                        }
                    }
                }
            }
        }

        public ObservableCollection<Players> Player { get; set; }
        JObject jObject;

        /// <summary>
        /// Row type for the suggestion list; only the nickname is kept.
        /// </summary>
        public class Players
        {
            public string PlayerName { get; set; }
        }

        public bool PlayerSearchPopupVisible { get => _PlayerSearchPopupVisible; set { if (_PlayerSearchPopupVisible != value) { _PlayerSearchPopupVisible = value; OnPropertyChanged("PlayerSearchPopupVisible"); } } }
        /// <summary>
        /// Visibility is passed as text. The constructor uses "hidden", and GetPlayerShipData
        /// switches between "Visible" and "Hidden".
        /// </summary>
        public string ProgressBarVisible { get => _ProgressBarVisible; set { if (_ProgressBarVisible != value) { _ProgressBarVisible = value; OnPropertyChanged("ProgressBarVisible"); } } }

        public void GetPlayerDataAfterClick(object obj)
        {
            // Clearing the search text goes through the setter: length 0 closes the popup and
            // sends no request.
            PlayerSearchTextBox = "";
            // obj must not be null, because ToString is called on it. The four Model calls run
            // synchronously on the calling thread in this order, starting with the ID lookup for
            // the chosen name, and the properties below are copied only after all four return.
            Model.GetPlayerID(obj.ToString());
            Model.GetPlayerData();
            Model.GetDiv2();
            Model.GetDiv3();
            PlayerName = Model.PlayerName;
            Winrate = Model.Winrate;
            Battles = Model.Battles;
            AverageDamage = Model.Average_Damage;
            MaximumDamage = Model.MaximumDamage;
            MaximumFrags = Model.MaximumFrags;
            // Removes two characters starting at index 5, so the Model's text must be at least
            // seven characters long or Remove throws; for example, "12345678" becomes "123458".
            Accuracy = Model.Accuracy.Remove(5, 2);
            AverageXP = Model.AverageXP;
            MaximumXP = Model.MaximumXP;
            //Clantag needs []
            ClanTag = "[" + Model.ClanTag + "]";

            //division Div2 data
            Div2Battles = Model.Div2Battles;
            // Each assignment goes through a setter that compares strings, so only values that
            // differ from the previous player's raise PropertyChanged.
            Div2Winrate = Model.Div2Winrate;
            Div2AvgDmg = Model.Div2AvgDmg;
            Div2Accuracy = Model.Div2Accuracy;
            Div2Frags = Model.Div2Frags;
            Div2AvgFrags = Model.Div2AvgFrags;
            Div2AvgXP = Model.Div2AvgXP;
            Div2SurvivedWins = Model.Div2SurvivedWins;

            //division Div3 data
            Div3Battles = Model.Div3Battles;
            Div3Winrate = Model.Div3Winrate;
            Div3AvgDmg = Model.Div3AvgDmg;
            Div3Accuracy = Model.Div3Accuracy;
            Div3Frags = Model.Div3Frags;
            Div3AvgFrags = Model.Div3AvgFrags;
            Div3AvgXP = Model.Div3AvgXP;
            Div3SurvivedWins = Model.Div3SurvivedWins;


            // Ship data is only loaded when Model.hidden is false. Otherwise the ship table and
            // charts of the previous player are emptied.
            if (!Model.hidden)
                GetPlayerShipData();
            else
            {
                // Only the Model's table and the chart series values are emptied. The count fields
                // and their getters keep the previous player's numbers, and canExecute is not
                // touched, so the search command stays enabled.
                Model.PlayerShipsData.Clear();
                foreach (var series in DonutChart)
                    series.Values.Clear();
                foreach (var series in DonutChartRegion)
                    series.Values.Clear();
            }
        }

        /// <summary>
        /// The steps run one after another, each awaiting the previous one. Awaits resume on the
        /// calling thread, so the property and chart updates below happen there. Exceptions in an
        /// async void method are not returned to the caller. The search command is disabled until
        /// the steps are done.
        /// </summary>
        public async void GetPlayerShipData()
        {
            // Loop index used further down to clear the nine region series.
            int count = 0;
            // Set before the first await, so the command stays blocked for the whole load.
            // GetPlayerDataAfterClick does not await this method; control returns to it at the
            // first await while the remaining steps continue.
            canExecute = false;
            ProgressBarVisible = "Visible";
            ProgressBarStatusLabel = "Getting ship IDs .....";
            await Task.Run(() => Model.GetShipIDs());
            ProgressBarStatusLabel = "Creating URLs .....";
            await Task.Run(() => Model.CreateURLParts());
            ProgressBarStatusLabel = "Creating ship database .....";
            // Unlike the other steps, this one is not wrapped in Task.Run. It runs on the calling
            // thread, so the view can't redraw until it returns.
            Model.GetCommonShipData();
            ProgressBarStatusLabel = "Counting shiptypes .....";
            await Task.Run(() => Model.GetShipCount());
            ProgressBarStatusLabel = "Counting regions .....";
            await Task.Run(() => Model.GetRegionCount());
            ProgressBarStatusLabel = "Done .....";
            ProgressBarVisible = "Hidden";
            // Assigned only after every step has finished, so the bound table comes from a
            // completed load.
            PlayerShipsData = Model.PlayerShipsData;

            //update ship type and region count
            _battleShips = Model.BattleShips;
            // These fields must be written before the Add calls below, which read them back
            // through the getters.
            _destroyer = Model.Destroyer;
            _cruiser = Model.Cruiser;
            _airCarrier = Model.AirCarrier;
            _commonwealth = Model.Commonwealth;
            _france = Model.France;
            _germany = Model.Germany;
            _japan = Model.Japan;
            _panasia = Model.Panasia;
            _poland = Model.Poland;
            _uk = Model.UK;
            _usa = Model.USA;
            _ussr = Model.USSR;

            //wir clearen die Shiptype Werte
            DonutChart[0].Values.Clear();
            // Each series is emptied before its new value is added, so every pie keeps exactly one
            // value. Without the clear, each load would add another slice per series.
            DonutChart[1].Values.Clear();
            DonutChart[2].Values.Clear();
            DonutChart[3].Values.Clear();
            //wir fuellen sie neu auf
            DonutChart[0].Values.Add(new ObservableValue(BattleShips));
            // The order matches the constructor: index 1 is Cruiser and index 2 is Destroyer.
            DonutChart[1].Values.Add(new ObservableValue(Cruiser));
            DonutChart[2].Values.Add(new ObservableValue(Destroyer));
            DonutChart[3].Values.Add(new ObservableValue(AirCarrier));

            //wir clearen die Regionswerte
            while (count <= 8)
            {
                // count runs from 0 to 8, covering all nine series in DonutChartRegion; an index
                // past the end would throw ArgumentOutOfRangeException.
                DonutChartRegion[count].Values.Clear();
                count++;
            }

            //wir fuellen sie neu auf
            DonutChartRegion[0].Values.Add(new ObservableValue(Commonwealth));
            // Indexes 0 to 8 follow the constructor's order, Commonwealth through USSR.
            DonutChartRegion[1].Values.Add(new ObservableValue(France));
            DonutChartRegion[2].Values.Add(new ObservableValue(Germany));
            DonutChartRegion[3].Values.Add(new ObservableValue(Japan));
            DonutChartRegion[4].Values.Add(new ObservableValue(Panasia));
            DonutChartRegion[5].Values.Add(new ObservableValue(Poland));
            DonutChartRegion[6].Values.Add(new ObservableValue(UK));
            DonutChartRegion[7].Values.Add(new ObservableValue(USA));
            DonutChartRegion[8].Values.Add(new ObservableValue(USSR));          
            // Re-enabled only after both charts are refilled. InvalidateRequerySuggested makes WPF
            // raise RequerySuggested, so command sources re-query CanExecute without waiting for
            // the next input. If any earlier step throws, execution never reaches this line and
            // canExecute stays false.
            canExecute = true;
            CommandManager.InvalidateRequerySuggested();
        }
    }
}

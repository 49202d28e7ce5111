/*
 * Exposes player statistics, page navigation, region switching and the online-player count to the
 * main window through bindings. Most properties pass straight through to a MainWindowModel, which
 * loads the settings and remote player data when it is created. Three commands share one enable
 * flag. Changing the region updates the model's region and then re-queries the online count.
 * Construction also makes sure the ships database file exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;

using Just_a_Tool.Properties;

namespace Just_a_Tool
{
    class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Field initializers run before the constructor body. This means the model has already
        /// read the settings and made its web requests before the commands are created.
        /// </summary>
        private MainWindowModel Model = new MainWindowModel();
        /// <summary>
        /// The database folder is resolved against the process's current directory at construction
        /// time, not against the executable's location.
        /// </summary>
        private string _pathToSettingsFolder = Environment.CurrentDirectory + "\\database\\";

        private ICommand displayPage;
        public ICommand DisplayPage
        {
            get { return displayPage; }
            set { displayPage = value; }
        }

        private ICommand changeRegion;
        public ICommand ChangeRegion
        {
            get { return changeRegion; }
            set { changeRegion = value; }
        }

        // donation command
        // Dient zum Aufruf der donate Seite
        private ICommand donate;
        public ICommand Donate
        {
            get { return donate; }
            set { donate = value; }
        }

        /// <summary>
        /// These private auto-properties are the backing stores for PlayerOnline and NewsBehavior.
        /// Assigning them directly, as the constructor does with _playerOnline, raises no change
        /// notification.
        /// </summary>
        private string _newsBehavior { get; set; }
        private string _playerOnline { get; set; }

        //Definition und ausgabe was der Button kann/darf bzw. eben nicht
        private bool canExecute = true;
        /// <summary>
        /// The setter raises no notification. All three command predicates read the canExecute
        /// field each time they are evaluated, so this one flag gates every command.
        /// </summary>
        public bool CanExecute
        {
            get
            {
                return canExecute;
            }
            set
            {
                if (canExecute == value)
                    return;

                canExecute = value;
            }
        }
        
        
        public MainViewModel() 
        {
            DisplayPage = new RelayCommand(ShowPage, param => this.canExecute);
            ChangeRegion = new RelayCommand(ChgRegion, param => this.canExecute);
            Donate = new RelayCommand(OpenDonate, param => canExecute);

            CheckForSettings();
            CheckNews();

            // This request uses the model's region, which is "EU" unless the player data load
            // replaced it.
            _playerOnline = Model.GetPlayerOnline();
        }



        // Playerstatistics
        public string TextBoxPlayerName
        {
            // Each read goes through the model and reopens the settings file from disk. The setter
            // discards its value and only raises the notification, so assigning anything makes
            // bound views re-read the nickname.
            get { return Model.GetPlayerName(); }
            set { OnPropertyChanged("TextBoxPlayerName"); }
        }

        public string TextBoxWinrate
        {
            get { return Model.Winrate; }
            set
            {
                // Like the other statistic properties, this setter stores the value in the model
                // and notifies only when the value actually changed. Repeated identical
                // assignments stay silent.
                if (Model.Winrate == value) return;
                Model.Winrate = value;
                OnPropertyChanged("TextBoxWinrate");
            }
        }

        public string TextBoxBattles
        {
            get { return Model.Battles; }
            set
            {
                if (Model.Battles == value) return;
                Model.Battles = value;
                OnPropertyChanged("TextBoxBattles");
            }
        }

        public string TextBoxAverageDamage
        {
            get { return Model.AvgDmg; }
            set
            {
                if(Model.AvgDmg == value) return;
                Model.AvgDmg = value;
                OnPropertyChanged("TextBoxAverageDamage");
            }

        }

        public string TextBoxAverageXP
        {
            get { return Model.AvgXp; }
            set
            {
                if (Model.AvgXp == value) return;
                Model.AvgXp = value;
                OnPropertyChanged("TextBoxAverageXP");
            }
        }

        public string TextBoxMaxDmg
        {
            get { return Model.MaxDmg; }
            set
            {
                if (Model.MaxDmg == value) return;
                Model.MaxDmg = value;
                OnPropertyChanged("TextBoxMaxDmg");
            }
        }

        public string TextBoxMaxXP
        {
            get { return Model.MaxXp; }
            set
            {
                if (Model.MaxXp == value) return;
                Model.MaxXp = value;
                OnPropertyChanged("TextBoxMaxXP");
            }
        }

        public string TextBoxMaxFrags
        {
            get { return Model.MaxFrags; }
            set
            {
                if (Model.MaxFrags == value) return;
                Model.MaxFrags = value;
                OnPropertyChanged("TextBoxMaxFrags");
            }
        }

        public string TextBoxAccuracy
        {
            get { return Model.Accuracy; }
            set
            {
                if (Model.Accuracy == value) return;
                Model.Accuracy = value;
                OnPropertyChanged("TextBoxAccuracy");
            }
        }



        public string FrameSource
        {
            get { return Model.FrameSource; }
            set
            {
                if (Model.FrameSource == value) return;
                Model.FrameSource = value;
                OnPropertyChanged("FrameSource");
            }
        }

        public string Region
        {
            get
            {
                // Every read also publishes the current region into the application-wide
                // properties under "GameRegion". Other code therefore sees the value most recently
                // read through this getter.
                Application.Current.Properties["GameRegion"] = Model.Region;
                return Model.Region;
            }
            set
            {
                if (Model.Region == value) return;
                Model.Region = value;
                OnPropertyChanged("Region");
            }
        }

        public string PlayerOnline
        {
            get { return _playerOnline; }
            set
            {
                if (_playerOnline == value) return;
                _playerOnline = value;
                OnPropertyChanged("PlayerOnline");
            }
        }

        public string NewsBehavior
        {
            get { return _newsBehavior; }
            set
            {
                if (_newsBehavior == value) return;
                _newsBehavior = value;
                OnPropertyChanged("NewsBehavior");
            }
        }



        public void ShowPage(object obj)
        {
            // The command parameter becomes the frame's page source. A null parameter throws a
            // NullReferenceException here.
            FrameSource = obj.ToString();
        }

        public void ChgRegion(object obj)
        {
            // The region must be stored first, because GetPlayerOnline builds its request from the
            // model's Region. The player statistics are not reloaded here.
            Region = obj.ToString();
            PlayerOnline = Model.GetPlayerOnline();
        }


        public void OpenDonate(object obj)
        {
            // Opens the donation page in the system's default handler.
            Process.Start("https://www.leetchi.com/c/example-fundraiser");
        }

        public void CheckForSettings()
        {
            //check for the ships
            if (File.Exists(_pathToSettingsFolder + "ships.xml") == false)
            {
                // The file is created only when it is absent, and an existing file is left
                // untouched. It gets seven string columns and an embedded schema, so a later
                // ReadXml recovers the column layout even with no rows.
                DataTable table = new DataTable("Ships");
                DataColumn[] columns =
                {
                    new DataColumn("ship_id", typeof(string)), new DataColumn("name", typeof(string)),
                    new DataColumn("is_special", typeof(string)), new DataColumn("is_premium", typeof(string)),
                    new DataColumn("tier", typeof(string)), new DataColumn("nation", typeof(string)),
                    new DataColumn("type", typeof(string))
                };
                table.Columns.AddRange(columns);
                table.WriteXml(_pathToSettingsFolder + "ships.xml", XmlWriteMode.WriteSchema);
            }
        }

        public void CheckNews()
        {
            // This is stored as the text "false", not as a bool.
            NewsBehavior = "false";
        }

    }
}

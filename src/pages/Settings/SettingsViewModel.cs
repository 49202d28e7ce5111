/*
 * Backs the settings page by exposing model values as bound properties and three commands wired to
 * handlers. Each property setter writes through to the model and raises a change notification only
 * when the value differs. On construction, the ship database version is compared with the game
 * version to decide whether the update button is enabled. Running the update copies the game
 * version into the database label and disables the button. Choosing the exe path re-reads it and
 * refreshes both path bindings, while setting the local player stores the name and restarts the
 * application.
 */
using System.Windows;
using System.Windows.Input;

namespace Just_a_Tool.pages.Settings
{
    class SettingsViewModel : MainViewModel
    {
        SettingsModel Model = new SettingsModel();

        /// <summary>
        /// All three commands share this flag as their can-execute predicate, so they stay enabled
        /// while it is true.
        /// </summary>
        bool canExecute = true;
        bool toggleUpdateButton = false;

        public ICommand SetLocalPlayer { get; set; }
        public ICommand SetPathToWowsExe { get; set; }
        public ICommand UpdateShipsDatabase { get; set; }

        public SettingsViewModel()
        {
            SetLocalPlayer = new RelayCommand(setLocalPlayer, param => canExecute);
            SetPathToWowsExe = new RelayCommand(setPathToWowsExe, param => canExecute);
            // Sets the initial button state from the model's version strings, so any mismatch
            // between them enables the update.
            CompareShipsDatabaseVersions();
            UpdateShipsDatabase = new RelayCommand(updateShipsDatabase, param => canExecute);
        }

        public string TextBoxCurrentPath
        {
            get { return Model.CurrentPathToWowsExe; }
            set
            {
                if (Model.CurrentPathToWowsExe != value)
                {
                    Model.CurrentPathToWowsExe = value;
                    OnPropertyChanged("TextBoxCurrentPath");
                }
            }
        }

        public string TextBoxCurrentPathColor
        {
            get { return Model.CurrentPathToWowsExeColor; }
            set
            {
                if (Model.CurrentPathToWowsExeColor != value)
                {
                    Model.CurrentPathToWowsExeColor = value;
                    OnPropertyChanged("TextBoxCurrentPathColor");
                }
            }
        }

        public string LabelCurrentWowsVersion
        {
            get { return Model.CurrentWowsVersion; }
            set
            {
                if (Model.CurrentWowsVersion != value)
                {
                    Model.CurrentWowsVersion = value;
                    OnPropertyChanged("LabelCurrentWowsVersion");
                }
            }
        }

        public string LabelCurrentShipsDatabaseVersion
        {
            get { return Model.CurrentShipDatabaseVersion; }
            set
            {
                if (Model.CurrentShipDatabaseVersion != value)
                {
                    Model.CurrentShipDatabaseVersion = value;
                    OnPropertyChanged("LabelCurrentShipsDatabaseVersion");
                }
            }
        }

        public bool ToggleUpdateButton
        {
            get { return toggleUpdateButton; }
            set
            {
                if (toggleUpdateButton != value)
                {
                    toggleUpdateButton = value;
                    OnPropertyChanged("ToggleUpdateButton");
                }
            }
        }

        public void setPathToWowsExe(object obj)
        {
            // The model updates its own path and colour, bypassing the property setters, so both
            // change notifications must be raised by hand here.
            Model.PathDialogToWowsExe();
            Model.GetCurrentPathToWowsExe();
            OnPropertyChanged("TextBoxCurrentPath");
            OnPropertyChanged("TextBoxCurrentPathColor");
        }

        public void setLocalPlayer(object obj)
        {
            // The command parameter must be non-null, because its string form is stored as the
            // nickname.
            var nickname = obj.ToString();

            Model.WriteLocalPlayerToDatabase(nickname);

            // The player name is written first, then a new instance of this executable is started
            // and the current one shut down, so the restart picks up the stored player.
            System.Diagnostics.Process.Start(Application.ResourceAssembly.Location);
            Application.Current.Shutdown();
        }

        void CompareShipsDatabaseVersions()
        {
            if (LabelCurrentShipsDatabaseVersion != LabelCurrentWowsVersion)
                ToggleUpdateButton = true;
            else
                ToggleUpdateButton = false;
        }

        void updateShipsDatabase(object obj)
        {
            Mouse.OverrideCursor = Cursors.Wait;

            Model.UpdateShipsDatabase();

            Mouse.OverrideCursor = Cursors.Arrow;
            // Making the database version equal to the game version leaves the two labels
            // matching, which is the state CompareShipsDatabaseVersions treats as up to date.
            LabelCurrentShipsDatabaseVersion = Model.CurrentWowsVersion;
            ToggleUpdateButton = false;
        }
    }
}

/*
 * Holds the main screen's state and is shared through GetInstance. When a punch record is stored,
 * the constructor derives the entry hour, elapsed time and site labels from Parameter.HourIn and
 * that punch. It hides IsVisible while the punch is on break or flagged EntradaJornada. Arrival
 * and Break only navigate to their pages. Done closes the workday on the server and, on success,
 * deletes the stored punch and clears HourIn, so later Break or Done calls find no punch.
 */
namespace LocalizalosApp.ViewModels
{
    using GalaSoft.MvvmLight.Command;
    using LocalizalosApp.Classes;
    using LocalizalosApp.Models;
    using LocalizalosApp.Services;
    using Plugin.Connectivity;
    using System;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    public class MainViewModel : INotifyPropertyChanged
    {
        #region Services
        DataService dataService;
        DialogService dialogService;
        ApiService apiService;
        #endregion
       
        #region Attributs
        bool isVisible;
        bool isRunning;
        bool isEnabled;
        NavigationService navigationService;
        #endregion

        #region Propertys
        public event PropertyChangedEventHandler PropertyChanged;
        public LoginViewModel Login
        {
            get;
            set;
        }

        public PunchViewModel NewPunch
        {
            get;
            set;
        }

        /// <summary>
        /// HourIn, TimeElapsed and Place do not raise PropertyChanged, so they reflect only the
        /// values set in the constructor.
        /// </summary>
        public String HourIn
        {
            get;
            set;
        }

        public String TimeElapsed
        {
            get;
            set;
        }

        public String Place
        {
            get;
            set;
        }

        public BreakViewModel NewBreak
        {
            get;
            set;
        }

        /// <summary>
        /// App's constructor and LoginViewModel.LoginAD both set this.
        /// </summary>
        public Empleado CurrentUser
        {
            get;
            set;
        }

        public ObservableCollection<MenuItemViewModel> Menu
        {
            get;
            set;
        }

        public bool IsRunning
        {
            get { return isRunning; }
            set
            {
                if (isRunning != value)
                {
                    isRunning = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsRunning"));
                    }
                }
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsEnabled"));
                    }
                }
            }
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                if (isVisible != value)
                {
                    isVisible = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsVisible"));
                    }
                }
            }
        }
        #endregion

        #region Constructors
        public MainViewModel()
        {
            // The instance registers itself first, so constructing this class directly also makes
            // it what GetInstance returns. A later construction replaces it.
            instance = this;
            Login = new LoginViewModel();
            navigationService = new NavigationService();
            Menu = new ObservableCollection<MenuItemViewModel>();
          
            dataService = new DataService();
            dialogService = new DialogService();
            apiService = new ApiService();
            LoadMenu();
            IsEnabled = true;
            var  ponchado = dataService.First<Models.Punchado>(false);

            if (ponchado != null)
            {
                var parameter = dataService.First<Parameter>(false);

                // This needs HourIn to parse as a date whenever a punch is stored; Done deletes
                // the punch and clears HourIn together.
                var timeElapsed = GetTimeElapsed(Convert.ToDateTime(parameter.HourIn));

                TimeElapsed = "Tiempo Transcurrido" + Environment.NewLine + timeElapsed;
                // TimeOfDay formats as hours, minutes and seconds, e.g. an entry at 08:15 shows
                // "08:15:00".
                HourIn = "Hora Entrada" + Environment.NewLine + Convert.ToDateTime(parameter.HourIn).TimeOfDay.ToString();
                Place = "Nombre Sitio : " + ponchado.Nombre;

                // The flag is hidden during a break or when EntradaJornada is set, and shown when
                // no punch is stored.
                if (ponchado.Break == true || ponchado.EntradaJornada == true)
                {
                    IsVisible = false;
                }
                else
                {
                    IsVisible = true;
                }
               
            }
            else
            {
                IsVisible = true;
            }   
        }
        #endregion

        #region Singleton
        static MainViewModel instance;
        /// <summary>
        /// The instance is created lazily on the first call unless the constructor has already run.
        /// </summary>
        public static MainViewModel GetInstance()
        {
            if (instance == null)
            {
                instance = new MainViewModel();
            }
            return instance;
        }
        #endregion

        #region Commands

        public ICommand ArrivalCommand { get { return new RelayCommand(Arrival); } }

        async void Arrival()
        {
            await navigationService.Navigate("PunchPage");
        }

        public ICommand BreakCommand { get { return new RelayCommand(Break); } }

        async void Break()
        {
            await navigationService.Navigate("BreakPage");
        }
        public ICommand DoneCommand { get { return new RelayCommand(Done); } }

        async void Done()
        {
            var ponchado = dataService.First<Models.Punchado>(false);
            var parameters = dataService.First<Parameter>(false);
            var empleado = dataService.First<Empleado>(false);

            if (ponchado == null)
            {
                await dialogService.ShowMessage("Error", "Aun no has punchado su Entrada para  finalizar la jornada.");
                return;
            }

            // Unlike BreakViewModel, the busy state is set before the connectivity checks, so each
            // early return below restores both flags.
            IsRunning = true;
            IsEnabled = false;

            if (!CrossConnectivity.Current.IsConnected)
            {
                await dialogService.ShowMessage("Error", "Revisar su conexion a internet.");
                IsRunning = false;
                IsEnabled = true;
                return;
            }

            var isReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com");
            if (!isReachable)
            {
                await dialogService.ShowMessage("Oop!", "Revisar su conexion a internet.");
                IsRunning = false;
                IsEnabled = true;                
                return;
            }

            // Only the employee id carries data here. The other positional arguments are "0"
            // except the last, "1", which ends the workday where BreakViewModel sends "0".
            var response = await apiService.PostOrPutPunchadoByEmpleadoID(parameters.URLBase, "/api", "/Punchado/PostOrPutPunchadoByEmpleadoID", empleado.EmpleadoId.ToString(), "0", "0", "0", "0", "0", "0", "0", "0","1");

            if (!response.IsSuccess)
            {
                IsEnabled = true;
                IsRunning = false;                
                await dialogService.ShowMessage("Error", response.Message);
                return;
            }
            
          
                IsRunning = false;
                IsEnabled = true;
                IsVisible = true;                 
                // With the punch gone, First<Punchado> returns null. Break and Done then reject
                // with their "not punched" messages, and a new MainViewModel shows IsVisible.
                dataService.DeleteAll<Punchado>(ponchado);
                parameters.HourIn = "";
                dataService.Update<Parameter>(parameters);
                
                await dialogService.ShowMessage(".: Confirmación :.", "Final jornada registrada satisfactoriamente!.");
        }
        #endregion

        #region Methods
        /// <summary>
        /// Uses only the Hours and Minutes components of the span, so whole days are dropped.
        /// Example: entry 08:15, now 17:40 gives 9:25, shown as "Horas: 09" and "Minutos: 25". A
        /// 26-hour span shows "Horas: 02".
        /// </summary>
        private static string GetTimeElapsed(DateTime hourIn) 
        {
            return string.Format("Horas: " + (((DateTime.Now) - (hourIn)).Hours).ToString().PadLeft(2, '0') + Environment.NewLine + "Minutos: " + (((DateTime.Now) - (hourIn)).Minutes).ToString().PadLeft(2, '0'));
        }

        private void LoadMenu()
        {
            // This replaces the collection the constructor created; the menu holds a single
            // version entry.
            Menu = new ObservableCollection<MenuItemViewModel>();
            
            Menu.Add(new MenuItemViewModel
            {
                Icon = "version.png.png",
                Title = "Version 0.1",
            });
        }
        #endregion
    }
}

/*
 * Validates the typed client and site name, checks the network, gets a GPS fix and posts the
 * arrival through ApiService with the stored Parameter and Empleado rows. Only once the server
 * accepts it is the local Punchado row replaced and the arrival hour saved, before the main page
 * is rebuilt. IsRunning and IsEnabled mark the awaited fix and post for the page.
 */
namespace LocalizalosApp.ViewModels
{
    using GalaSoft.MvvmLight.Command;
    using LocalizalosApp.Classes;
    using LocalizalosApp.Models;
    using LocalizalosApp.Services;
    using Plugin.Connectivity;
    using Plugin.Geolocator;
    using System;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Input;

    /// <summary>
    /// Punches the arrival at a client site with the current GPS position. ClienteId, Nombre,
    /// ActividadId and Comentario are inherited from Punchado and hold what is typed on this page.
    /// </summary>
    public class PunchViewModel : Punchado, INotifyPropertyChanged
    {
        #region Attributes
        /// <summary>
        /// Created in the constructor; NavigationService builds a new PunchViewModel, and so new
        /// services, each time the page is opened.
        /// </summary>
        ApiService apiService;
        DialogService dialogService;
        NavigationService navigationService;
        DataService dataService;
        bool isRunning;
        bool isEnabled;
        #endregion

        #region Properties
        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsRunning
        {
            get { return isRunning; }
            set
            {
                // Notifies only on a real change, so setting the same value again raises nothing;
                // IsEnabled follows the same rule.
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
        #endregion

        #region Constructors
        public PunchViewModel()
        {
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
            dataService = new DataService();
            // Starts enabled; Punch clears it only while the GPS fix and the post are awaited.
            IsEnabled = true;
        }
        #endregion

        #region Commands
        public ICommand PunchCommand { get { return new RelayCommand(Punch); } }

        /// <summary>
        /// Checks run in order, and each failure shows one alert and stops: client, site name,
        /// connection, reachability, then the GPS fix.
        /// </summary>
        async void Punch()
        {
            if (string.IsNullOrEmpty(ClienteId))
            {
                await dialogService.ShowMessage("Error", "Cliente es requerido.");
                return;
            }
            if (string.IsNullOrEmpty(Nombre))
            {
                await dialogService.ShowMessage("Error", "Nombre del sitio es requerido.");
                return;
            }
            if (!CrossConnectivity.Current.IsConnected)
            {
                await dialogService.ShowMessage("Error", "Revisar su conexion a internet.");
                return;
            }

            // Goes past the connection flag: a phone that is connected but can't reach google.com
            // also stops here, with the page still enabled.
            var isReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com");
            if (!isReachable)
            {
                await dialogService.ShowMessage(".: Oops! :.", "Revisar su conexion a internet.");
                return;
            }
            // Set only after the input and network checks pass, so a failed check never leaves the
            // page disabled.
            IsRunning = true;
            IsEnabled = false;

            var locator = CrossGeolocator.Current;
            // Accuracy is in meters, and the fix is awaited at most 10 seconds.
            locator.DesiredAccuracy = 50;
            // Coordinates are later written with InvariantCulture, so a latitude of 19.43 is sent
            // as "19.43" even where the device writes "19,43".
            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));

            // A null position clears the busy state before the alert, so the user can tap again
            // after turning on the GPS.
            if (position == null)
            {
                IsRunning = false;
                IsEnabled = true;
                await dialogService.ShowMessage(".: Oops! :.", "No se pudo obtener su Geolocalizacion,Por favor de verificar si su GPS esta encendido.");
                return;
            }

            // Both rows come from the local store; First returns null for an empty table.
            var parameters = dataService.First<Parameter>(false);
            var empleado = dataService.First<Empleado>(false);

            // The arrival posts break "0" and final "0", which opens the workday.
            var response = await apiService.PostOrPutPunchadoByEmpleadoID(parameters.URLBase, "/api", "/Punchado/PostOrPutPunchadoByEmpleadoID", empleado.EmpleadoId.ToString(), ClienteId, Nombre, ActividadId.ToString(), position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture), Comentario == null ? "." : Comentario, empleado.CasetaId.ToString(), "0", "0");

            IsRunning = false;
            IsEnabled = true;

            // On failure nothing is stored locally and the typed values stay on the page for
            // another try.
            if (!response.IsSuccess)
            {
                await dialogService.ShowMessage("Error", response.Message);
                return;
            }
            // Stored only once the server accepts it, as the single Punchado row that the home
            // screen, Break and Done read, with the hour of arrival in Parameter.
            dataService.DeleteAllAndInsert(new Punchado
            {
                EmpleadoId = empleado.EmpleadoId,
                ClienteId = ClienteId,
                ActividadId = ActividadId,
                Nombre = Nombre,
                Comentario = Comentario,
                Break = false,
                EntradaJornada = true,
            });
            // ToString uses the device's current culture, so the stored hour's text format follows
            // its settings.
            parameters.HourIn = DateTime.Now.ToString();
            dataService.Update(parameters);

            await dialogService.ShowMessage(".: Confirmación :.", "Llegada registrada satisfactoriamente!.");
            // A new MasterPage replaces the main page, dropping this pushed page and the old
            // navigation stack.
            navigationService.SetMainPage("MasterPage");
        }
        #endregion
    }
}

/*
 * Starts or ends an employee's break on the server. The constructor reads the stored punch record
 * once, to label the action "Salida" when it is on break and "Entrada" otherwise. Break requires a
 * stored punch, a network connection, a reachable host and a GPS fix, in that order. It then posts
 * the punch with a break flag of "1" to start or "0" to end. Only after the server succeeds does
 * it replace the stored punch with a copy whose Break flag is flipped, and return to the master
 * page. IsRunning and IsEnabled expose the busy state to the bound page.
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
    using System.Linq;
    using System.Windows.Input;
    using Xamarin.Forms;

    /// <summary>
    /// Inheriting Punchado gives this view model its own Comentario, which is what Break sends; the
    /// stored punch's Comentario is only copied into the new local record.
    /// </summary>
    public class BreakViewModel : Punchado, INotifyPropertyChanged
    {       
        #region Atrributs
        ApiService apiService;
        DialogService dialogService;
        NavigationService navigationService;
        DataService dataService;
        bool isRunning;
        bool isEnabled;
        string _status;
        #endregion

        #region Properties
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Like the other setters here, this raises PropertyChanged only when the value actually
        /// changes.
        /// </summary>
        public string CurrentStatus
        {
            get { return _status; }
            set
            {
                if (_status != value)
                {
                    _status = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("CurrentStatus"));
                    }
                }
            }
        }
        
        public bool IsRunning
        {
            get { return isRunning;  }
            set
            {
                if(isRunning != value)
                {
                    isRunning = value;
                    if(PropertyChanged != null)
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
        public BreakViewModel()
        {
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
            dataService = new DataService();
            IsEnabled = true;
            // CurrentStatus is computed only here; Break does not update it after a successful
            // toggle.
            var ponchado = dataService.First<Models.Punchado>(false);

            if (ponchado != null)
            {
                if (ponchado.Break == true)
                {
                    CurrentStatus = "Salida";
                }
                else
                {
                    CurrentStatus = "Entrada";
                }                
            }
            else
            {
                CurrentStatus = "Entrada";
            }
        }
        #endregion

        #region Comands
        /// <summary>
        /// Each read of the property builds a new RelayCommand around Break.
        /// </summary>
        public ICommand BreakCommand { get { return new RelayCommand(Break); } }

        async void Break()
        {
            var ponchado = dataService.First<Models.Punchado>(false);
            var parameters = dataService.First<Parameter>(false);
            var empleado = dataService.First<Empleado>(false);

            // Without a stored punch there is no entry to attach a break to. These early checks
            // run before IsRunning is set, so they need not restore any state.
            if (ponchado == null)
            {
                await dialogService.ShowMessage("Error", "Aun no has punchado su Entrada para  tomar el Break.");
                return;
            }
            if (!CrossConnectivity.Current.IsConnected)
            {
                await dialogService.ShowMessage("Error", "Revisar su conexion a internet.");
                return;
            }

            // IsConnected only reports that a network is present; this second check confirms an
            // outside host actually answers.
            var isReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com");
            if (!isReachable)
            {
                await dialogService.ShowMessage(".: Oops! :.", "Revisar su conexion a internet.");
                return;
            }
            // The busy state is set only once all checks pass. From here, every exit path resets
            // both flags.
            IsRunning = true;
            IsEnabled = false;

            var locator = CrossGeolocator.Current;
            // Desired accuracy is in meters, and the position request gives up after 10 seconds.
            locator.DesiredAccuracy = 50;

            var position = await locator.GetPositionAsync(TimeSpan.FromSeconds(10));
            
            if (position == null)
            {
                IsRunning = false;
                IsEnabled = true;
                await dialogService.ShowMessage(".: Oops! :.", "No se pudo obtener su Geolocalizacion,Por favor de verificar si su GPS esta encendido.");
                return;
            }

            // Break false means the employee is working, so this branch starts a break.
            // EntradaJornada is not set on the new record and keeps Punchado's default.
            if (ponchado.Break == false)
            {
                var ponchado2 = new Punchado
                {
                    EmpleadoId = empleado.EmpleadoId,
                    ClienteId = ponchado.ClienteId,
                    ActividadId = ponchado.ActividadId,
                    Nombre = ponchado.Nombre,
                    Comentario = ponchado.Comentario,
                    Break = true,
                };
                // Arguments are positional strings. The coordinates are written with a decimal point
                // whatever the device's culture. A null comment is sent as "." so the parameter is
                // never empty, and the final "0" leaves the workday open.
                var response = await apiService.PostOrPutPunchadoByEmpleadoID(parameters.URLBase, "/api", "/Punchado/PostOrPutPunchadoByEmpleadoID", empleado.EmpleadoId.ToString(), ponchado.ClienteId, ponchado.Nombre, ponchado.ActividadId.ToString(), position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture), this.Comentario == null ? "." : this.Comentario, empleado.CasetaId.ToString(), "1", "0");

                // Both flags are restored before the response is checked, so success and failure
                // both leave the button usable.
                IsRunning = false;
                IsEnabled = true;

                if (!response.IsSuccess)
                {
                    await dialogService.ShowMessage("Error", response.Message);
                    return;
                }
                // The local punch is replaced only after the server accepts the call, so a failed
                // post leaves the stored state unchanged and the user can retry.
                dataService.DeleteAllAndInsert(ponchado2);

                await dialogService.ShowMessage(".: Confirmación :.", "Entrada registrada satisfactoriamente!.");
                navigationService.SetMainPage("MasterPage");
            }
            else
            {
                // Ending a break stores Break and EntradaJornada as false. When MainViewModel is
                // next constructed from this record, it sets IsVisible to true.
                var ponchado2 = new Punchado
                {
                    EmpleadoId = empleado.EmpleadoId,
                    ClienteId = ponchado.ClienteId,
                    ActividadId = ponchado.ActividadId,
                    Nombre = ponchado.Nombre,
                    Comentario = ponchado.Comentario,
                    Break = false,
                    EntradaJornada = false,
                };
                // Same call as when starting a break, except the break flag is "0".
                var response = await apiService.PostOrPutPunchadoByEmpleadoID(parameters.URLBase, "/api", "/Punchado/PostOrPutPunchadoByEmpleadoID", empleado.EmpleadoId.ToString(), ponchado.ClienteId, ponchado.Nombre, ponchado.ActividadId.ToString(), position.Latitude.ToString(CultureInfo.InvariantCulture), position.Longitude.ToString(CultureInfo.InvariantCulture), this.Comentario == null ? "." : this.Comentario, empleado.CasetaId.ToString(), "0", "0");

                IsRunning = false;
                IsEnabled = true;

                if (!response.IsSuccess)
                {
                    await dialogService.ShowMessage("Error", response.Message);
                    return;
                }
                dataService.DeleteAllAndInsert(ponchado2);

                await dialogService.ShowMessage(".: Confirmación :.", "Salida registrada satisfactoriamente!.");
                navigationService.SetMainPage("MasterPage");
            }
        }

        public ICommand CancelCommand { get { return new RelayCommand(Cancel); } }

        /// <summary>
        /// Leaves without any server call or change to the stored punch.
        /// </summary>
        void Cancel()
        {
            navigationService.SetMainPage("HomePage");
        }
        #endregion
    }
}

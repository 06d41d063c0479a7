/*
 * Signs an employee in with two values: Email is checked with the access-code message, Password
 * with the phone message. LoginAD rejects empty fields, disables the form and checks that the
 * network and an outside host are reachable. It then asks the server for the matching employee. On
 * success it clears the fields, marks the employee remembered and makes it the current user on the
 * shared MainViewModel. It stores the employee locally and switches to the master page, and App's
 * constructor later uses that remembered flag to skip this login.
 */
namespace LocalizalosApp.ViewModels
{
    using LocalizalosApp.Classes;
    using LocalizalosApp.Models;
    using LocalizalosApp.Services;
    using Plugin.Connectivity;
    using System;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;
    using GalaSoft.MvvmLight.Command;

    public class LoginViewModel : INotifyPropertyChanged
    {
        #region Attributes
        ApiService apiService;
        DialogService dialogService;
        NavigationService navigationService;
        DataService dataService;
        string email;
        string password;
        bool isRunning;
        bool isEnabled;
        /// <summary>
        /// LoginAD does not read this flag; it sets IsRemembered to true on the stored employee in
        /// every case.
        /// </summary>
        bool isRemembered;
        #endregion

        #region Properties
        public event PropertyChangedEventHandler PropertyChanged;
        public string Email
        {
            get { return email; }
            set
            {
                if (email != value)
                {
                    email = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Email"));
                    }
                }
            }
        }

        public string Password
        {
            get { return password; }
            set
            {
                if (password != value)
                {
                    password = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("Password"));
                    }
                }
            }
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
        public bool IsRemembered
        {
            get { return isRemembered; }
            set
            {
                if (isRemembered != value)
                {
                    isRemembered = value;
                    if (PropertyChanged != null)
                    {
                        PropertyChanged(this, new PropertyChangedEventArgs("IsRemembered"));
                    }
                }
            }
        }
        #endregion

        #region Constructors
        public LoginViewModel()
        {
            apiService = new ApiService();
            dialogService = new DialogService();
            navigationService = new NavigationService();
            dataService = new DataService();
            this.IsRemembered = true;
            this.IsEnabled = true;
            Email = null;
            Password = null;
        }
        #endregion

        #region Commands
        public ICommand LoginADCommand { get { return new RelayCommand(LoginAD); } }

        async void LoginAD()
        {
            // The field checks run before IsEnabled is cleared, so these returns need not restore
            // it.
            if (string.IsNullOrEmpty(this.Email))
            {
                await dialogService.ShowMessage("Error", "Codigo de acceso requerido.");
                return;
            }

            if (string.IsNullOrEmpty(this.Password))
            {
                await dialogService.ShowMessage("Error", "Telefono es requerido.");
                return;
            }
            // From here on, every exit path sets IsEnabled back to true.
            this.IsEnabled = false;

            if (!CrossConnectivity.Current.IsConnected)
            {
                this.IsEnabled = true;
                await dialogService.ShowMessage("Error", "Check your internet connection.");
                return;
            }
            var isReachable = await CrossConnectivity.Current.IsRemoteReachable("google.com");

            if (!isReachable)
            {
                this.IsEnabled = true;
                await dialogService.ShowMessage("Error", "Check your internet connection.");
                return;
            }
            // App.LoadParameters inserts or updates this row at startup, so it is present with the
            // current URLBase.
            var parameter = dataService.First<Parameter>(false);
            var response = await apiService.GetUserByCodigoAcceso(parameter.URLBase, "/api", "/Empleados/GetUserByCodigoAcceso", this.Email, this.Password);

            // Every failure shows the same fixed message; response.Message is not shown.
            if (!response.IsSuccess)
            {
                this.IsEnabled = true;
                await dialogService.ShowMessage("Error", "Codigo De Acceso caducado o invalido.");
                return;
            }

            // The credentials are cleared only after success, so a failed attempt keeps them in
            // the form for another try.
            this.IsEnabled = true;
            this.Email = null;
            this.Password = null;          

            // Result is cast directly to Empleado, so the API's success result must be of that
            // type.
            var user = (Empleado)response.Result;
            user.IsRemembered = true;
            MainViewModel.GetInstance().CurrentUser = user;
            // App and the other view models read the employee back with First<Empleado>, so this
            // is the record they use.
            dataService.DeleteAllAndInsert<Empleado>(user);

            navigationService.SetMainPage("MasterPage");
        }
        #endregion
    }
}

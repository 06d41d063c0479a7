/*
 * Keeps the stored connection settings in step with the app's resources, then chooses the first
 * page. LoadParameters writes URLBase and URLBase2 from the resource dictionary into the single
 * Parameter row, inserting it if none exists. The constructor runs it before choosing a page, so
 * any later read of Parameter finds a row. The first stored employee opens the master page when
 * flagged remembered; otherwise the login page is shown.
 */
using LocalizalosApp.Pages;
using LocalizalosApp.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LocalizalosApp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        #region Services
        DataService dataService;
        #endregion      

        #region Properties
        public static NavigationPage Navigator
        {
            get;
            internal set;
        }
        #endregion

        public static MasterPage Master
        {
            get;
            internal set;
        }
        public App()
        {
            InitializeComponent();

            dataService = new DataService();
 
            LoadParameters();

            var user = dataService.First<Models.Empleado>(false);

            if (user != null && user.IsRemembered)
            {
                // Calling GetInstance here may construct MainViewModel. That constructor reads
                // Parameter.HourIn when a punch is stored, which needs the row LoadParameters has
                // just ensured.
                ViewModels.MainViewModel.GetInstance().CurrentUser = user;
                MainPage = new MasterPage();
            }
            else
            {
                MainPage = new LoginADPage();
            }
        }
        void LoadParameters()
        {
            var url = Current.Resources["URLBase"].ToString();
            var url2 = Current.Resources["URLBase2"].ToString();

            var param = dataService.First<Models.Parameter>(false);

            // A new row gets only the two URLs, so its HourIn starts unset.
            if (param == null)
            {
                param = new Models.Parameter
                {
                    URLBase = url,  
                    URLBase2 = url2,
                };

                dataService.Insert(param);
            }
            else
            {
                // On an existing row only the URLs are overwritten; HourIn and any other stored
                // fields keep their values.
                param.URLBase = url;
                param.URLBase2 = url2;
                dataService.Update(param);
            }
        }
        protected override void OnStart()
        {
            // Handle when your app starts
        }

        protected override void OnSleep()
        {
            // Handle when your app sleeps
        }

        protected override void OnResume()
        {
            // Handle when your app resumes
        }
    }
}

namespace LocalizalosApp.Services
{
    using System.Threading.Tasks;
    using LocalizalosApp.Pages;
    using LocalizalosApp.ViewModels;
    using Xamarin.Forms;

    public class NavigationService
    {
        /// <summary>
        /// "MasterPage" makes a new home screen with its menu the main page; "HomePage" goes back
        /// to the home screen that is shown under the pages pushed on it.
        /// </summary>
        public void SetMainPage(string pageName)
        {
            switch (pageName)
            {
                case "MasterPage":
                    Application.Current.MainPage = new MasterPage();
                    break;
                case "HomePage":
                    App.Navigator.PopToRootAsync();
                    break;
            }
        }

        /// <summary>
        /// Closes the menu, gives the page its new view model and pushes it on the home screen.
        /// </summary>
        public async Task Navigate(string pageName)
        {
            App.Master.IsPresented = false;
            var main = MainViewModel.GetInstance();
            switch (pageName)
            {
                case "PunchPage":
                    main.NewPunch = new PunchViewModel();
                    await App.Navigator.PushAsync(new PunchPage());
                    break;
                case "BreakPage":
                    main.NewBreak = new BreakViewModel();
                    await App.Navigator.PushAsync(new BreakPage());
                    break;
            }
        }
    }
}

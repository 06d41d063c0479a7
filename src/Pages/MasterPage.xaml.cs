/*
 * Builds the flyout page, binds it to MainViewModel.GetInstance, and stores itself and its
 * Navigator in App for NavigationService to close the menu and push pages.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LocalizalosApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MasterPage : FlyoutPage
    {
        public MasterPage()
        {
            InitializeComponent();
            BindingContext = ViewModels.MainViewModel.GetInstance();
            App.Master = this;
            App.Navigator = Navigator;
        }
    }
}

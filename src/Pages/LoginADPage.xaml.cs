/*
 * Builds the page from compiled XAML and binds it to the view model that MainViewModel.GetInstance
 * returns, as MasterPage does.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LocalizalosApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginADPage : ContentPage
    {
        public LoginADPage()
        {
            InitializeComponent();
            BindingContext = ViewModels.MainViewModel.GetInstance();
        }
    }
}

/*
 * Builds the page from compiled XAML; NavigationService sets the PunchViewModel on MainViewModel
 * before pushing it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LocalizalosApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PunchPage : ContentPage
    {
        public PunchPage()
        {
            InitializeComponent();
        }
    }
}

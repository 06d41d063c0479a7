/*
 * Builds the page from compiled XAML only; its binding context isn't set here.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LocalizalosApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuPage : ContentPage
    {
        public MenuPage()
        {
            InitializeComponent();
        }
    }
}

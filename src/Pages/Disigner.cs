/*
 * Declares a Xamarin.Forms content page with compiled XAML and an empty constructor.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LocalizalosApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public class Disigner : ContentPage
    {
        public Disigner()
        {
        }
    }
}

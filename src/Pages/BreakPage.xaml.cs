/*
 * Builds the break screen from its compiled XAML; the code-behind sets nothing else.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LocalizalosApp.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BreakPage : ContentPage
    {
        public BreakPage()
        {
            InitializeComponent();
        }
    }
}

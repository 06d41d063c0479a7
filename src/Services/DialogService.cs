namespace LocalizalosApp.Services
{
    using System.Threading.Tasks;
    using Xamarin.Forms;

    public class DialogService
    {
        /// <summary>
        /// Shows an alert on the current page and ends when the user closes it.
        /// </summary>
        public async Task ShowMessage(string title, string message)
        {
            await Application.Current.MainPage.DisplayAlert(title, message, "Aceptar");
        }
    }
}

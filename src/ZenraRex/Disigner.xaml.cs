/*
 * Declares a content page whose constructor does nothing.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZenraRex
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class StackLayoutPage : ContentPage
	{
		public StackLayoutPage ()
		{
		}
	}
}

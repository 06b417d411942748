/*
 * Loading popup page built from compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace Travel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PopupLoadingPage : Rg.Plugins.Popup.Pages.PopupPage
	{

		public PopupLoadingPage ()
		{
			InitializeComponent ();
		}

		protected override bool OnBackButtonPressed()
		{

			// Returning true consumes the back press, so the user cannot dismiss the popup this
			// way.
			return true;
		}
	}
}

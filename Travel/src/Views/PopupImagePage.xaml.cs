/*
 * Popup page from compiled XAML; its back handler returns true, so back presses don't close it.
 */
using Xamarin.Forms.Xaml;

namespace Travel.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PopupImagePage : Rg.Plugins.Popup.Pages.PopupPage
	{

		public PopupImagePage ()
		{
			InitializeComponent ();
		}

		protected override bool OnBackButtonPressed()
		{

			return true;
		}
	}
}

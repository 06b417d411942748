using Xamarin.Forms;

namespace Travel.Views
{
    /// <summary>The line at the bottom of the sign-in pages.</summary>
    public class Footer : ContentView
    {
        public Footer()
        {
            Content = new Label
            {
                Text = "Travel",
                HorizontalTextAlignment = TextAlignment.Center,
                Style = (Style)Application.Current.Resources["LabelStype1"]
            };
        }
    }
}

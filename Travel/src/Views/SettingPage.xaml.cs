/*
 * Settings screen that shows and changes the app's display language. The constructor labels the
 * page in English or Arabic from App.LangID and shows the stored choice from Settings.LangID.
 * Tapping opens an action sheet, and the chosen language updates both values and replaces the
 * application's main page.
 */
using Travel.Config;
using Travel.ModelView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Application = Xamarin.Forms.Application;

namespace Travel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage
    {
        public SettingPage()
        {
            InitializeComponent();

            // A value of 1 gives English labels; any other value gives Arabic labels with
            // end-aligned text.
            if (App.LangID == 1)
            {
                Lang.Text = "Language";
                Title = "Setting ";
            }
            else
            {
                Title = "الاعدادات";
                Lang.Text = "اللغة";
                Lang.HorizontalTextAlignment = TextAlignment.End;
                SelectedLang.HorizontalTextAlignment = TextAlignment.End;
            }


            // The stored setting is a string, so it is checked against "1" separately from the
            // integer App.LangID.
            if (Settings.LangID.Equals("1"))
                SelectedLang.Text = "English";
            else
                SelectedLang.Text = "عربي";
        }



        private async void TapGestureRecognizer_Tapped(object sender, System.EventArgs e)
        {
            // Every label comes from Language built for the current App.LangID, so the sheet uses
            // the active language.
            var ActionSheet = await DisplayActionSheet(new Language(App.LangID).SelectLanguage,
                                            new Language(App.LangID).Cancel,
                                            new Language(App.LangID).OK,
                                            new Language(App.LangID).Arabic,new Language(App.LangID).English);

            if (ActionSheet == null)
                return;

            // Picking Cancel or OK matches neither branch, so nothing changes.
            if (ActionSheet.Equals(new Language(App.LangID).Arabic))
            {
                Settings.LangID = "2";
                App.LangID = 2;
                // A new MainPageCS is built after both IDs change, so it is created under the new
                // language.
                var MainPage = new Travel.Views.Services.MainPageCS();
                Xamarin.Forms.Application.Current.MainPage = MainPage;
            }
            else if (ActionSheet.Equals(new Language(App.LangID).English))
            {
                Settings.LangID = "1";
                App.LangID = 1;
                var MainPage = new Travel.Views.Services.MainPageCS();
                Xamarin.Forms.Application.Current.MainPage = MainPage;
            }
        }
    }
}

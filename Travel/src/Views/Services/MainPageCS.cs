/*
 * Hosts the side menu beside a detail area that starts at MainMapPage; a menu pick either logs out
 * or opens a new page.
 */
using System;
using Travel.Model;
using Xamarin.Forms;

namespace Travel.Views.Services
{
    public class MainPageCS : MasterDetailPage
    {
        MasterPageCS masterPage;
        public MainPageCS()
        {
            masterPage = new MasterPageCS();
            Master = masterPage;
            Detail = new NavigationPage(new MainMapPage());
            masterPage.ListView.ItemSelected += OnItemSelected;
          
           

        }
       

        void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            var item = e.SelectedItem as MasterPageItem;
          // Logout is detected by matching the title against the current language's logout text;
          // it resets AutoLogin to "0" and replaces the app root with the registration page.
          if (item != null)
                {if(item.Title==new Travel.ModelView.Language(App.LangID).logout)
                {

                    if (Travel.Config.Settings.AutoLogin == "1")
                    {
                        Travel.Config.Settings.AutoLogin = "0";
                    }
                    var login = new UserRegisteration();
                    NavigationPage.SetHasNavigationBar(login, false);
                Application.Current.MainPage = new NavigationPage(login);
                    
                }
                else { 
                    // TargetType must be a Page with a public parameterless constructor, or this
                    // throws.
                    Detail = new NavigationPage((Page)Activator.CreateInstance(item.TargetType));
                    // Clearing the selection lets the same item be picked again.
                    masterPage.ListView.SelectedItem = null;
                    IsPresented = false;}
            }
        }
    }
}

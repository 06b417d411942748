/*
 * Shows the car-type values for App.CarType in a ListView, wrapped in a ScrollView and appended to
 * the XAML-defined MainStack. A LangID of 1 selects RentCell rows; any other value selects
 * RentCellAr.
 */
using Travel.ModelView;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;

namespace Travel.Views.Services
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RentPage : ContentPage
    {
        ListView listView;
        List<Travel.Model.paramterValue> ParameterValues;
        public RentPage()
        {
            // This must run first so that MainStack exists before the ScrollView is added to it.
            InitializeComponent();
            var scroll1 = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            listView = new ListView();
            scroll1.Content = listView;
            // The list is fetched once, in the constructor, so later changes to App.CarType are
            // not reflected on this page.
            ParameterValues = new Functions().GetCarTypeList(App.CarType);
            if (App.LangID == 1)
            {
                listView.ItemTemplate = new DataTemplate(typeof(Travel.Model.RentCell));
            }
            else
                listView.ItemTemplate = new DataTemplate(typeof(Travel.Model.RentCellAr));
            // Lets each row take its own height from its cell content.
            listView.HasUnevenRows = true;
            listView.ItemsSource = ParameterValues;
            MainStack.Children.Add(scroll1);
        }
    }
}

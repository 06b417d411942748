/*
 * A map whose CustomPins list is stored through a bindable property, so it can be bound two-way.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace Travel.Model
{
    public class CustomMap : Map
    {
        public List<CustomPin> CustomPins
        {
            get { return (List<CustomPin>)GetValue(RouteCoordinatesProperty); }
            set { SetValue(RouteCoordinatesProperty, value); }
        }

        public CustomMap()
            : base()
        {
            // The property default is one list shared by every map, so assigning a fresh list here
            // keeps each map's pins separate.
            CustomPins = new List<CustomPin>();
        }
        public static readonly BindableProperty RouteCoordinatesProperty =
            BindableProperty.Create("CustomPins",
                                    typeof(List<CustomPin>),
                                    typeof(CustomMap),
                                    new List<CustomPin>(),
                                    BindingMode.TwoWay);
    }
}

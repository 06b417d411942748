/*
 * A map that holds route positions in a plain list property, which raises no change notification.
 */
using System.Collections.Generic;
using Xamarin.Forms.Maps;

namespace Travel.Model
{
    public class CustomMapLine : Map
    {
        public List<Position> RouteCoordinates { get; set; }

        public CustomMapLine()
            : base()
        {
            RouteCoordinates = new List<Position>();
        }

    }
}

// Stand-in for Xamarin.Forms.Maps (not served here): a map view that keeps its type, pins and
// region and raises its click; the device stand-in draws it as text. The device has no platform
// geocoder, so Geocoder finds no address.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street, Satellite, Hybrid }
    public enum PinType { Generic, Place }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
        public static Distance FromMiles(double miles) => new Distance(miles * 1609.344);
    }

    public class MapSpan
    {
        MapSpan(Position center, Distance radius)
        {
            Center = center;
            Radius = radius;
        }

        public Position Center { get; }
        public Distance Radius { get; }
        public static MapSpan FromCenterAndRadius(Position center, Distance radius) => new MapSpan(center, radius);
    }

    public class Pin
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class MapClickedEventArgs : EventArgs
    {
        public MapClickedEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }

    public class Map : View
    {
        public MapType MapType { get; set; }
        public bool IsShowingUser { get; set; }
        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();
        public MapSpan VisibleRegion { get; private set; }
        public event EventHandler<MapClickedEventArgs> MapClicked;

        public void MoveToRegion(MapSpan mapSpan)
        {
            // VisibleRegion is set at once here, while the real map gets it from its renderer
            // after the native map moves and again as the user pans.
            VisibleRegion = mapSpan;
        }

        /// <summary>A tap on the map at a position.</summary>
        public void SendMapClicked(Position position)
        {
            MapClicked?.Invoke(this, new MapClickedEventArgs(position));
        }
    }

    public class Geocoder
    {
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            // No address is ever found here; the real Geocoder asks the platform geocoder.
            return Task.FromResult(Enumerable.Empty<string>());
        }
    }
}

/*
 * Builds the location-and-radius part of a query string from a fixed point and radius. ToString
 * uses the invariant culture, so the decimal separator is always a dot. For example, (15.5, 32.5,
 * 5000) gives "&location=15.5,32.5&radius=5000" on any device locale.
 */
namespace ObleVan.PlacesSearchBar
{
#pragma warning disable
	using System.Globalization;

    public class LocationBias
    {
        public readonly double latitude;
        public readonly double longitude;
        public readonly int radius;

        public LocationBias(double latitude, double longitude, int radius)
        {
            this.latitude = latitude;
            this.longitude = longitude;
            this.radius = radius;
        }
        public override string ToString()
        {
            string lat = this.latitude.ToString(CultureInfo.InvariantCulture);
            string lon = this.longitude.ToString(CultureInfo.InvariantCulture);
            return string.Format("&location={0},{1}&radius={2}", lat, lon, this.radius);
        }
    }
}

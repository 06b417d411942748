/*
 * Reads one place from a details response: the name, and the lat and lng under
 * result.geometry.location, with the whole JSON text kept in Raw. A response without "result" or
 * without a coordinate throws in the constructor, because the chained indexers and double casts
 * need every key present.
 */
namespace ObleVan.PlacesSearchBar
{
#pragma warning disable
    using Newtonsoft.Json.Linq;

    public class Place
    {
        #region Name
        public string Name { get; set; }
        #endregion
        #region Location
        #region Latitude
        public double Latitude { get; set; }
        #endregion
        #region Longitude
        public double Longitude { get; set; }
        #endregion
        #endregion
        #region RawResponse
        public string Raw { get; set; }
        #endregion
        #region Constructor
        public Place(JObject jsonObject)
        {
            Name = (string)jsonObject["result"]["name"];
            Latitude = (double)jsonObject["result"]["geometry"]["location"]["lat"];
            Longitude = (double)jsonObject["result"]["geometry"]["location"]["lng"];
            Raw = jsonObject.ToString();
        }
        #endregion
    }
}

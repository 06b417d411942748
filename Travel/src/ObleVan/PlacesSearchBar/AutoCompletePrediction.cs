/*
 * One search suggestion. The JSON-mapped properties take prediction keys, while Name, Latitude and
 * Longitude carry no attribute and are filled directly by AutoCompleteResult from each feature's
 * properties.
 */
namespace ObleVan.PlacesSearchBar
{
#pragma warning disable
	using Newtonsoft.Json;
    public class AutoCompletePrediction
    {
        #region address
        [JsonProperty(PropertyName = "description")]
        public string Description { get; set; }

        [JsonProperty(PropertyName = "id")]
        public string ID { get; set; }

        [JsonProperty(PropertyName = "place_id")]
        public string Place_ID { get; set; }

        [JsonProperty(PropertyName = "reference")]
        public string Reference { get; set; }
        #endregion
        #region name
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
    }
}

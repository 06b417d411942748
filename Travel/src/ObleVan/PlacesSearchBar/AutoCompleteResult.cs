/*
 * Turns a search response into a list of AutoCompletePrediction objects. The parameterless
 * constructor leaves the list null. The JObject constructor reads each entry of the "features"
 * array and copies its "properties" values, using "formatted" as both the name and the
 * description.
 */
namespace ObleVan.PlacesSearchBar
{
#pragma warning disable
	using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    public class AutoCompleteResult
    {
        public string Status { get; set; }
        public List<AutoCompletePrediction> AutoCompletePlaces { get; set; }
        public AutoCompleteResult()
        {

        }
        #region Constructor
        /// <summary>
        /// A response without "features" makes the loop throw. So does any feature whose "lat" or
        /// "lon" is missing, because the explicit double cast cannot convert null.
        /// </summary>
        public AutoCompleteResult(JObject jsonObject) 
        {
            AutoCompletePlaces = new List<AutoCompletePrediction>();
            var results = jsonObject["features"];
            var names = new List<string>();
                foreach (var item in results)
                {
                    names.Add((string)item["properties"]["formatted"]);
                    AutoCompletePlaces.Add(new AutoCompletePrediction
                    {
                        Name = (string)item["properties"]["formatted"],
                        Latitude = (double)item["properties"]["lat"],
                        Longitude = (double)item["properties"]["lon"],
                        Description = (string)item["properties"]["formatted"],
                        Place_ID = (string)item["properties"]["place_id"]
                    });
                }
            
        }
        #endregion
    }
}

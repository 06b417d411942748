/*
 * Gets address suggestions for typed text from an autocomplete service, and place details from
 * Google, and turns each JSON reply into a result object. PlacesBar listens to its own TextChanged
 * and asks for suggestions once the text is long enough. It raises PlacesRetrieved only when the
 * text is the same as when the request left. Places.GetPlace stands apart, and both calls give
 * null on any failure instead of throwing.
 */
namespace ObleVan.PlacesSearchBar
{
#pragma warning disable
    using System;
    using System.Net.Http;
    using System.Threading.Tasks;
    using Newtonsoft.Json.Linq;
    using Xamarin.Forms;

    public enum PlaceType { Address }

    /// <summary>
    /// Search bar that asks Geoapify's autocomplete for places once MinimumSearchText characters
    /// are typed, and raises PlacesRetrieved with what comes back.
    /// </summary>
    public class PlacesBar : SearchBar
    {
        public string ApiKey { get; set; }
        public PlaceType Type { get; set; }
        public Components Components { get; set; }
        public int MinimumSearchText { get; set; } = 2;
        public event EventHandler<AutoCompleteResult> PlacesRetrieved;

        public PlacesBar()
        {
            TextChanged += async (sender, e) =>
            {
                // With the default of 2, "c" sends nothing and "ca" sends a request; an emptied
                // field sends nothing.
                if (!string.IsNullOrEmpty(e.NewTextValue) && e.NewTextValue.Length >= MinimumSearchText)
                {
                    var result = await GetPlaces(e.NewTextValue);
                    // This drops replies that come back after the user typed on: if "ca" returns
                    // after "cai" was typed, Text is "cai" and the "ca" result is ignored.
                    if (result != null && Text == e.NewTextValue)
                        PlacesRetrieved?.Invoke(this, result);
                }
            };
        }

        async Task<AutoCompleteResult> GetPlaces(string text)
        {
            try
            {
                // The base address can be changed through TRAVEL_GEOAPIFY_URL. The text is
                // escaped, but Components and ApiKey are appended as they are, and a null
                // Components adds nothing.
                string url = (Environment.GetEnvironmentVariable("TRAVEL_GEOAPIFY_URL") ?? "https://api.geoapify.com/")
                    + "v1/geocode/autocomplete?text=" + Uri.EscapeDataString(text) + Components + "&apiKey=" + ApiKey;
                return new AutoCompleteResult(JObject.Parse(await new HttpClient().GetStringAsync(url)));
            }
            catch (Exception)
            {
                // Any exception, whether from the request, a failed HTTP status or parsing,
                // becomes null, and the handler then raises nothing.
                return null;
            }
        }
    }

    public static class Places
    {
        /// <summary>Google's details of one place, or null when they can't be had.</summary>
        public static async Task<Place> GetPlace(string placeId, string apiKey)
        {
            try
            {
                string url = (Environment.GetEnvironmentVariable("TRAVEL_GOOGLE_URL") ?? "https://maps.googleapis.com/")
                    + "maps/api/place/details/json?placeid=" + Uri.EscapeDataString(placeId) + "&key=" + apiKey;
                return new Place(JObject.Parse(await new HttpClient().GetStringAsync(url)));
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}

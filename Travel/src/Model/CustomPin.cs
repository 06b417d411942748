/*
 * A map pin with added string Id and Url properties.
 */
using Xamarin.Forms.Maps;

namespace Travel.Model
{
    public class CustomPin : Pin
    {
        public string Id { get; set; }
        public string Url { get; set; }

        public CustomPin()
            : base()
        {
        }

    }
}

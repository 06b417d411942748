/*
 * Holds a latitude and longitude as strings, not numbers.
 */
namespace Travel.Model
{

    public class CustomPosition
    {
        public string Latitude { get; set; }

        public string Longitude { get; set; }


    }
}

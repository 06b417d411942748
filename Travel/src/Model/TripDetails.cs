/*
 * Holds one TextResponse string, the path the trip cells bind to.
 */
namespace Travel.Model
{
    public class TripDetails
    {
        public string TextResponse { get; set; }
    }
}

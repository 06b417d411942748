/*
 * Wrapper whose RatingDriverobj holds an integer rating plus driver and user ids.
 */
namespace Travel.Model
{
    public class RatingDriver
    {
        public RatingDriverData RatingDriverobj { get; set; }
    }

    public class RatingDriverData
    {
        public int rating { get; set; }
        public int driverid { get; set; }
        public int userid { get; set; }
    }
}

/*
 * Request wrapper whose orderCar holds user and driver ids, destination and start place fields, a
 * total price and a distance, all as strings.
 */
namespace Travel.Model
{
    public class OrderCar
    {
        public OrderCarData orderCar { get; set; }
    }

    public class OrderCarData
    {
        public string UserID { get; set; }
        public string DriverID { get; set; }
        public string determinPlace_name { get; set; }
        public string isdeterminPlace { get; set; }
        public string determinPlace_long { get; set; }
        public string determinPlace_lat { get; set; }
        public string TripTotalPrice { get; set; }
        /// <summary>
        /// The start-point fields put an underscore before From, unlike GetOrderOUTData.
        /// </summary>
        public string determinPlace_lat_From { get; set; }
        public string determinPlace_long_From { get; set; }
        public string determinPlace_name_From { get; set; }
        public string distance { get; set; }

    }
}

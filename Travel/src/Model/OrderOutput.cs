/*
 * Row model for order lists. TextResponse and ImageCar are the property names the order and trip
 * cells bind to.
 */
using System.Collections.Generic;

namespace Travel.Model
{
    public class OrderOutput
    {
        public string isdeteminePlace { get; set; }
        public string ID { get; set; }
        public string TextResponse { get; set; }
        public string ImageCar { get; set; }
        public string Potition { get; set; }
        public List<TripDetails> tripDetails { get; set; }
        public string PlaceName { get; set; }
        /// <summary>
        /// lat, longg and TripData have internal setters, so only code in this assembly can set
        /// them.
        /// </summary>
        public string lat { get; internal set; }
        public string longg { get; internal set; }
        public string UserImage { get; set; }
        public string DriverName { get; set; }
        public string TripData { get; internal set; }
        public string ObjectID { get; set; }
    }
}

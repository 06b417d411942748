/*
 * Response shape in which d is a list of GetOrderOUTData rows, with Message and Satatus alongside
 * it.
 */
using System;
using System.Collections.Generic;
namespace Travel.Model
{
    public class GetOrderOUT
    {
        public List<GetOrderOUTData> d { get; set; }

        /// <summary>
        /// The setter is internal, so only code in this assembly can assign Message.
        /// </summary>
        public string Message { get; internal set; }
                public string Satatus { get; set; }
    }


    /// <summary>
    /// Every property is a string, including coordinates, money and distance, so readers must parse
    /// them. Nothing here converts or checks the values.
    /// </summary>
    public class GetOrderOUTData
    {
        public string __type { get; set; }
        public string OrderID { get; set; }
        public string Status { get; set; }
        public string UserName { get; set; }
        public string UserPhone { get; set; }
        public string Date { get; set; }
        public string DriverID { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string determinPlace_name { get; set; }
        public string isdeterminPlace { get; set; }
        public string determinPlace_long { get; set; }
        public string determinPlace_lat { get; set; }
        public string UserImage { get; set; }
        public string TotalMony { get; set; }
        public String KMPrice { get; set; }
        /// <summary>
        /// The From fields have no underscore before From, unlike OrderCarData, so values cannot be
        /// copied across by matching names.
        /// </summary>
        public string determinPlace_latFrom { get; set; }
        public string determinPlace_longFrom { get; set; }
        public string determinPlace_nameFrom { get; set; }
        public string distance { get; set; }
        public string CustomerCar { get; set; }
        public string ObjectID { get; set; }
        public string DriverPhone { get; set; }
        public string UserID { get; set; }
        public string DriverName { get; set; }

    }
}

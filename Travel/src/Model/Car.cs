/*
 * Plain data shapes for car lookups and car-related values. Car wraps a Cars under d, and Cars
 * holds a list of CarsData rows. GetAllCarsAsync deserializes replies into Car. When that call
 * throws, it fills the inner Cars with an empty list and status "01".
 */
using System.Collections.Generic;

namespace Travel.Model
{
	public class Car
	{
		public Cars d { get; set; }
		/// <summary>
		/// The outer status and Message are separate from the pair inside d, and the client's
		/// failure paths fill only the inner pair.
		/// </summary>
		public string status { get; set; }
		public string Message { get; set; }
	}


	public class Cars {
		public string status { get; set; }
		public string Message { get; set; }
		public List<CarsData> CarsList { get; set; }
	}

 public class CarsData {
    public string UserID { get; set; }
    public string UserName { get; set; }
    public string Phone { get; set; }
    public string CarName { get; set; }
    public string CarNo { get; set; }
    public string CarSeat { get; set; }
    public string Latitude { get; set; }
    public string Longitude { get; set; }
    public string isPassy { get; set; }
    public string SearchScope { get; set; }
    public bool IsLogin { get; set; }
    public string CarKey { get; set; }
	public string CarTypeID { get; set; }
 }


	public class UserCar
	{
		public string Car_No { get; set; }
		public string Car_Name { get; set; }
		public string Car_seat { get; set; }
		public string KMPrice { get; set; }
		public string FromPrice { get; set; }
	}

	public class paramterValue
	{
		public string value { get; set; }
		public string ArabicLabel { get; set; }
		public string EnglishLabel { get; set; }
		public string KMprice { get; set; }


		/// <summary>
		/// Internal setters mean only code in the same assembly can assign these three values.
		/// </summary>
		public string Url { get; internal set; }
		public string Address { get; internal set; }
		public string FromPrice { get; internal set; }
	}
}

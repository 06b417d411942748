/*
 * Reply shape for the biller call: Biller wraps one BillerDate under d, and all of its fields,
 * including coordinates and money amounts, are strings. GetBillerAsync sets d's status to "-1" on
 * exceptions.
 */
namespace Travel.Model
{
	public class Biller
	{
		public BillerDate d { get; set; }
	}
	public class BillerDate
	{
		public string status { get; set; }
		public string UserName { get; set; }
		public string S_Latitude { get; set; }
		public string S_Longitude { get; set; }
		public string E_Latitude { get; set; }
		public string E_Longitude { get; set; }
		public string KMPrice { get; set; }
		public string TotalMony { get; set; }
		public string FromPrice { get; set; }
		public string Message { get; set; }
	}
}

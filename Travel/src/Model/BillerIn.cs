/*
 * Request body for the biller call: an integer order id wrapped under billerIn.
 */
namespace Travel.Model
{
	public class BillerIn
	{
		public BillerData billerIn { get; set; }
	}
	public class BillerData
	{
		public int OrderId { get; set; }
	}
}

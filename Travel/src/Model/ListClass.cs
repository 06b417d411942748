/*
 * Pairs an address string with an image string, without behavior.
 */
namespace Travel.Model
{
	public class ListClass
	{
		public string Address { get; set; }
		public string Image { get; set; }



	}
}

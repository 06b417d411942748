/*
 * Request wrapper whose OrderProcess holds integer user, order and status ids, string coordinates
 * and reason, and a TotalMoney typed as object.
 */
using System;
namespace Travel.Model
{
    public class OrderProces
    {
        public OrderProcessIn OrderProcess { get; set; }
    }
    public class OrderProcessIn
    {
        public int UserId { get; set; }
        public int OrderID { get; set; }
        public int Status { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public Object TotalMoney { get; set; }
        public string Reason { get; set; }
    }
}

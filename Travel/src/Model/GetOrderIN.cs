/*
 * Request wrapper whose OrderIN holds user, status, phone and type strings, plus an OrderID typed
 * as object so it can carry any value.
 */
using System;
namespace Travel.Model
{
    public class GetOrderIN
    {
        public GetOrderINData OrderIN { get; set; }
    }
    public class GetOrderINData
    {
        public string UserID { get; set; }
        public string Status { get; set; }
        public string Phone { get; set; }
        public string userType { get; set; }
        public Object OrderID { get; set; }

    }
}

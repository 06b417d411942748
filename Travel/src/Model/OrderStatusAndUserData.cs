/*
 * Property-only classes that carry order-status, user-location, login and registration data, with
 * no logic. Each outer class wraps one inner data object under a property named d, userInfo,
 * userLocation or userRegisteration, and the inner class holds the fields.
 */
namespace Travel.Model
{
    #region Find Status
    /// <summary>
    /// Holds an OrderProcess under d plus its own integer status, which is separate from the inner
    /// Status.
    /// </summary>
    public class OrderProcessClass
    {
        public OrderProcess d { get; set; }
        public int status { get; set; }
    }
    public class OrderProcess
    {
        public int Status { get; set; }
        /// <summary>
        /// OrderExist is an int, not a bool.
        /// </summary>
        public int OrderExist { get; set; }
    }
    #endregion

    #region User Info
    public class UserInfo
    {
        public UserInfoData userInfo { get; set; }
    }
    public class UserInfoData
    {
        public string UserEmailorPhone { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Coordinates are kept as strings, as in the other user classes here.
        /// </summary>
        public string Latitude { get; set; }
        public string Longitude { get; set; }
        public string UserType { get; set; }
    }
    #endregion
    #region User Location

    public class UserLocation
    {
        public UserLocationData userLocation { get; set; }
    }
    public class UserLocationData
    {

        public string UserName { get; set; }
        public string User_phone { get; set; }
        public string Latitude { get; set; }
        public string Longitude { get; set; }
    }
    #endregion
    #region User

    public class UserLoginInfo
    {
        public UserLoginInfoData d { get; set; }
    }
    /// <summary>
    /// Nearly every field is a string; IsLogin is the only bool.
    /// </summary>
    public class UserLoginInfoData
    {
        /// <summary>
        /// Names such as __type and d are kept exactly as they stand, since any mapping by name
        /// depends on them.
        /// </summary>
        public string __type { get; set; }
        public string UserID { get; set; }
        public string Status { get; set; }
        public string UserName { get; set; }
        public string Phone { get; set; }
        public string UserType { get; set; }
        public string CarType { get; set; }
        public string Message { get; set; }
        public string UserEmail { get; set; }
        public string AppConstraint { get; set; }
        public string UserCar { get; set; }
        public string UserImage { get; set; }
        public bool IsLogin { get; set; }
        public string SearchScope { get; set; }
        public string ObjectID { get; set; }
        public string userPassword { get; set; }

    }
    public class UserRegisteration
    {
        public UserRegisterationData userRegisteration { get; set; }
    }
    /// <summary>
    /// Registration data; its coordinates are also strings, with Longitude placed after UserType.
    /// </summary>
    public class UserRegisterationData
    {
        public string UserName { get; set; }
        public string User_phone { get; set; }
        public string Password { get; set; }
        public string User_Email { get; set; }
        public string UserPicture { get; set; }
        public string Latitude { get; set; }
        public string UserType { get; set; }
        public string Longitude { get; set; }
    }
    #endregion
}

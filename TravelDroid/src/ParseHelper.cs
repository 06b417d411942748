/*
 * Wraps a Parse Server backend for the travel app, reading and writing customers in "Customers",
 * cars in "CustomerCars", ride requests in "Requests" and settings in "Configs". The shared
 * Default instance initialises the Parse client once in its constructor, and every other method
 * relies on that setup. Updates keyed by UserID first load the whole customer or car list, pick
 * the earliest-created match in memory, fetch that row by its objectId, change it and save it.
 * Passwords pass through HashPassword on add and update and through PasswordMatches on login. Most
 * methods turn failures into false, null, -1 or an empty list, while GetUsersAsync,
 * getMotorListAsync and AddMotorAsync let exceptions reach the caller.
 */
using Parse;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using Travel.Model;
using Travel.Database;

namespace Travel.Droid
{
	public class ParseHelper : IParseHelper
	{
		/// <summary>
		/// The constructor is protected, so callers reach the backend through this instance, whose
		/// static initialiser runs the Parse setup before the first read.
		/// </summary>
		public static ParseHelper Default
		{
			get
			{
				return todoServiceInstance;
			}
		}
		/// <summary>
		/// Set to an empty list in the constructor; the fetch methods below return new lists and do
		/// not store them here.
		/// </summary>
		public List<UserLoginInfoData> Items { get; private set; }
		private static ParseHelper todoServiceInstance = new ParseHelper();
		protected ParseHelper()
		{
			Items = new List<UserLoginInfoData>();
			// Any setup failure is caught and ignored, so Default is still created even when
			// Initialize throws.
			try
			{
				// Must run before any query or save. The server address comes from the
				// TRAVEL_PARSE_URL environment variable and falls back to the fixed default when
				// that variable is unset.
				ParseClient.Initialize(new ParseClient.Configuration
				{
					ApplicationId = "YOUR_PARSE_APPLICATION_ID",
					Server = Environment.GetEnvironmentVariable("TRAVEL_PARSE_URL") ?? "http://backend.example:1337/parse/",
					WindowsKey = "YOUR_PARSE_CLIENT_KEY"
				});
				ParseInstallation currentInstallation = ParseInstallation.CurrentInstallation;
				// Not awaited, because a constructor cannot await; the installation save runs in
				// the background and its failure never reaches the catch below.
				currentInstallation.SaveAsync();
				System.Console.WriteLine("Parse Initialised");
			} catch (Exception ex) {
				
			}
		}
		public async Task<List<UserLoginInfoData>> GetUsersAsync()
		{
			try
			{
				// Loads every customer row, oldest first, so FirstOrDefault in callers picks the
				// earliest-created row when several share a phone or UserID.
				var query = ParseObject.GetQuery("Customers")
										.OrderBy("createdAt");
				IEnumerable<ParseObject> results = await query.FindAsync();
				List<UserLoginInfoData> list = new List<UserLoginInfoData>();
				foreach (ParseObject value in results)
				{
					list.Add(FromParseObject(value));
				}
				return list;
			}
			catch (Exception ex)
			{
				// An empty list would read as "no such user" to AddUserAsync.
				throw;
			}
		}
		// Passwords are kept only as a salted PBKDF2 hash, "salt:hash" in Base64.
		private static string HashPassword(string password, byte[] salt = null)
		{
			// With no salt supplied, a fresh 16-byte random one is drawn, so hashing the same
			// password twice gives different strings; only PasswordMatches passes an existing
			// salt.
			if (salt == null)
			{
				salt = new byte[16];
				using (var random = RandomNumberGenerator.Create()) random.GetBytes(salt);
			}
			// A null password is hashed as an empty one. The 16-byte salt gives 24 Base64
			// characters and the 32-byte hash gives 44, so each stored value is 69 characters
			// long.
			var hash = Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, 100000, HashAlgorithmName.SHA256, 32);
			return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(hash);
		}
		private static bool PasswordMatches(string stored, string password)
		{
			// A stored value that is null or lacks exactly one colon gives false. Otherwise the
			// password is re-derived with the stored salt and the whole "salt:hash" string is
			// compared; a salt that is not valid Base64 throws.
			var parts = (stored ?? "").Split(':');
			return parts.Length == 2 && HashPassword(password, Convert.FromBase64String(parts[0])) == stored;
		}
		private static UserLoginInfoData FromParseObject(ParseObject po)
		{
			// Convert turns a null column into an empty string, or into false for IsLogin.
			// userPassword carries the stored "salt:hash" value, not the plain password.
			return new UserLoginInfoData
			{
				UserID = Convert.ToString(po["UserID"]),
				ObjectID = po.ObjectId,
				UserName = Convert.ToString(po["UserName"]),
				Phone = Convert.ToString(po["Phone"]),
				IsLogin = Convert.ToBoolean(po["IsLogin"]),
				AppConstraint = Convert.ToString(po["AppConstraint"]),
				SearchScope = Convert.ToString(po["SearchScope"]),
				UserEmail = Convert.ToString(po["UserEmail"]),
				UserType = Convert.ToString(po["UserType"]),
				UserImage = Convert.ToString(po["UserImage"]),
				UserCar = Convert.ToString(po["UserCar"]),
				Status = Convert.ToString(po["Status"]),
				CarType = Convert.ToString(po["CarType"]),
				userPassword = Convert.ToString(po["userPassword"]),
			};
		}

		public async Task<bool> AddUserAsync(UserLoginInfoData obj)
		{
			try
			{
				// Registration is unique by phone across all customers. Phone is non-null here
				// because FromParseObject maps null to an empty string.
				var isUser = (await GetUsersAsync()).FirstOrDefault(s => s.Phone.Equals(obj.Phone));
				if (isUser == null)
				{
					// The password is hashed before it is stored. The other fields are copied as
					// given.
					var parseObject = new ParseObject("Customers")
					{
						["UserID"] = obj.UserID,
						["userPassword"] = HashPassword(obj.userPassword),
						["UserType"] = obj.UserType,
						["UserImage"] = obj.UserImage,
						["UserEmail"] = obj.UserEmail,
						["CarType"] = obj.CarType,
						["Phone"] = obj.Phone,
						["UserName"] = obj.UserName,
						["UserCar"] = obj.UserCar,
						["UserImage"] = obj.UserImage,
						["SearchScope"] = obj.SearchScope,
						["Status"] = obj.Status,
						["AppConstraint"] = obj.AppConstraint,
						["IsLogin"] = obj.IsLogin
					};
					await parseObject.SaveAsync();
				}
				else
				{
					// A phone that is already registered creates no row. The call instead stores a
					// newly salted hash of the given password on the customer whose UserID equals
					// obj.UserID, and returns that result.
					return await UpdatePasswordAsync(obj.UserID, obj.userPassword);
				}
				return true;
			}
			catch (Exception ex)
			{
				// Also reached when GetUsersAsync rethrows, so a backend failure reports false
				// instead of registering a duplicate.
				return false;
			}
		}

		public async Task<UserLoginInfoData> GetUserInfoAsync(string username, string password)
		{
			try
			{
				// The login name is matched against the Phone column, and only rows with UserType
				// "1" qualify. No match, any error and a wrong password all return null, so
				// callers cannot tell them apart.
				var isUser = await ParseObject.GetQuery("Customers")
									.WhereEqualTo("Phone", username)
									.WhereEqualTo("UserType", "1").FirstAsync();
				return PasswordMatches(Convert.ToString(isUser["userPassword"]), password) ? FromParseObject(isUser) : null;
			}
			catch (Exception ex)
			{
				return null;
			}
		}
		public async Task AddMotorAsync(CarsData obj)
		{
			try
			{
				// Allows one car per UserID. If a car row already exists for the user, nothing is
				// saved and the method gives no signal.
				var findMoo = (await getMotorListAsync()).FirstOrDefault(s => s.UserID.Equals(obj.UserID));
				if (findMoo == null)
				{
					var parseObject = new ParseObject("CustomerCars")
					{
						["UserID"] = obj.UserID,
						["CarName"] = obj.CarName,
						["CarNo"] = obj.CarNo,
						["CarSeat"] = obj.CarSeat,
						["IsLogin"] = obj.IsLogin,
						["isPassy"] = obj.isPassy == "1" ? true : false,
						["Phone"] = obj.Phone,
						["UserName"] = obj.UserName,
						["Latitude"] = obj.Latitude,
						["Longitude"] = obj.Longitude,
						["CarTypeID"] = obj.CarTypeID,
						["CarKey"] = obj.CarKey,
						["SearchScope"] = obj.SearchScope
					};
					await parseObject.SaveAsync();
				}
			}
			catch (Exception ex)
			{
				throw;
			}
		}

		public async Task<List<CarsData>> getMotorListAsync()
		{
			// This method has no try block, so a failed query reaches AddMotorAsync, which
			// rethrows, and the update methods, which return false.
			var query = ParseObject.GetQuery("CustomerCars")
									.OrderBy("createdAt");
			IEnumerable<ParseObject> results = await query.FindAsync();
			List<CarsData> list = new List<CarsData>();
			foreach (ParseObject value in results)
			{
				var data = new CarsData
				{
					CarKey = value.ObjectId,
					Longitude = Convert.ToString(value["Longitude"]),
					Latitude = Convert.ToString(value["Latitude"]),
					CarName = Convert.ToString(value["CarName"]),
					CarNo = Convert.ToString(value["CarNo"]),
					CarSeat = Convert.ToString(value["CarSeat"]),
					IsLogin = Convert.ToBoolean(value["IsLogin"]),
					isPassy = Convert.ToBoolean(value["isPassy"]) ? "1" : "0",
					Phone = Convert.ToString(value["Phone"]),
					CarTypeID = Convert.ToString(value["CarTypeID"]),
					UserID = Convert.ToString(value["UserID"]),
					UserName = Convert.ToString(value["UserName"]),
					SearchScope = Convert.ToString(value["SearchScope"])
				};
				list.Add(data);
			}
			return list;
		}
		public async Task<List<Configs>> getConfigAsync()
		{
			try
			{
				// The query is unordered. Any failure yields an empty list, which looks the same
				// as having no settings.
				var query = ParseObject.GetQuery("Configs");
				IEnumerable<ParseObject> results = await query.FindAsync();
				List<Configs> list = new List<Configs>();
				foreach (ParseObject value in results)
				{
					var data = new Configs
					{
						ObjectId = value.ObjectId,
						ConfigKey = Convert.ToString(value["ConfigKey"]),
						ConfigParamKey = Convert.ToString(value["ConfigParamKey"]),
						ConfigValue = Convert.ToString(value["ConfigValue"]),
					};
					list.Add(data);
				}
				return list;
			}
			catch (Exception ex)
			{
				return new List<Configs>();
			}
		}
		public async Task<List<CarsData>> getOnlineMotorListAsync()
		{
			try
			{
				// Uses the same field mapping as getMotorListAsync but returns only cars whose
				// IsLogin is true; a field added to one mapping must be added to the other.
				var query = ParseObject.GetQuery("CustomerCars")
					.OrderBy("createdAt").WhereEqualTo("IsLogin", true);
				IEnumerable<ParseObject> results = await query.FindAsync();
				List<CarsData> list = new List<CarsData>();
				foreach (ParseObject value in results)
				{
					var data = new CarsData
					{
						CarKey = value.ObjectId,
						Longitude = Convert.ToString(value["Longitude"]),
						Latitude = Convert.ToString(value["Latitude"]),
						CarName = Convert.ToString(value["CarName"]),
						CarNo = Convert.ToString(value["CarNo"]),
						CarSeat = Convert.ToString(value["CarSeat"]),
						IsLogin = Convert.ToBoolean(value["IsLogin"]),
						isPassy = Convert.ToBoolean(value["isPassy"]) ? "1" : "0",
						Phone = Convert.ToString(value["Phone"]),
						UserID = Convert.ToString(value["UserID"]),
						CarTypeID = Convert.ToString(value["CarTypeID"]),
						UserName = Convert.ToString(value["UserName"]),
						SearchScope = Convert.ToString(value["SearchScope"])
					};
					list.Add(data);
				}
				return list;
			}
			catch (Exception ex)
			{
				return new List<CarsData>();
			}
		}
		public async Task CheckOnline()
		{
			try
			{
				var dictionary = new Dictionary<string, object>();
				 // Runs the "updateCustomer" cloud function with no arguments and discards its
				 // result. If the call fails, t.Result throws inside the continuation, the awaited
				 // continuation faults, and the catch below absorbs the error.
				 await ParseCloud.CallFunctionAsync<IDictionary<string, object>>("updateCustomer", dictionary).ContinueWith(t =>
					{
						IDictionary<string, object> result = t.Result;
					});
			}
			catch (Exception ex)
			{

			}
		}

		public async Task<bool> isOnlineAsync(string UserID, bool isOnline = true)
		{
			try
			{
				// Takes the user's earliest car, fetches it by objectId and sets IsLogin. A UserID
				// with no car leaves find null, and the exception that follows returns false.
				var all = await getMotorListAsync();
				var find = all.Where(s => s.UserID == UserID).FirstOrDefault();
				var findOne = await ParseObject.GetQuery("CustomerCars")
						   .GetAsync(find.CarKey);
				findOne["IsLogin"] = isOnline;
				await findOne.SaveAsync();
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}
		public async Task<bool> UpdatePasswordAsync(string UserID, string pass)
		{
			try
			{
				// Follows the same lookup as updateUsername. The new password gets a fresh salt,
				// so the stored string changes even when the password does not.
				var all = await GetUsersAsync();
				var find = all.Where(s => s.UserID == UserID).FirstOrDefault();
				var findOne = await ParseObject.GetQuery("Customers")
						   .GetAsync(find.ObjectID);
				findOne["userPassword"] = HashPassword(pass);
				await findOne.SaveAsync();
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}
		public async Task<bool> isPassyAsync(string UserID, bool isPassy)
		{
			try
			{
				// Unlike AddMotorAsync, this stores the boolean as given, with no "1" conversion.
				var all = await getMotorListAsync();
				var find = all.Where(s => s.UserID == UserID).FirstOrDefault();
				var findOne = await ParseObject.GetQuery("CustomerCars")
						   .GetAsync(find.CarKey);
				findOne["isPassy"] = isPassy;
				await findOne.SaveAsync();
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		public async Task<bool> UpdateUserLocationAsync(string UserID, string lan, string longt)
		{
			try
			{
				// The coordinates are not written anywhere here. The call only runs CheckOnline,
				// which catches its own errors, so this returns true.
				await CheckOnline(); 
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}
		public async Task<string> NewRequestAsync(GetOrderOUTData obj)
		{
			try
			{
				// The insert also copies the rider, destination, pickup and price fields as given.
				var myObject = new ParseObject("Requests");
				myObject["Date"] = obj.Date;
				myObject["determinPlace_lat"] = obj.determinPlace_lat;
				myObject["determinPlace_latFrom"] = obj.determinPlace_latFrom;
				myObject["determinPlace_long"] = obj.determinPlace_long;
				myObject["determinPlace_longFrom"] = obj.determinPlace_longFrom;
				myObject["determinPlace_name"] = obj.determinPlace_name;
				myObject["determinPlace_nameFrom"] = obj.determinPlace_nameFrom;
				myObject["UserName"] = obj.UserName;
				myObject["Latitude"] = obj.Latitude;
				myObject["Longitude"] = obj.Longitude;
				myObject["DriverID"] = obj.DriverID;
				myObject["distance"] = obj.distance;
				myObject["isdeterminPlace"] = obj.isdeterminPlace;
				myObject["KMPrice"] = obj.KMPrice;
				myObject["OrderID"] = obj.OrderID;
				myObject["Status"] = obj.Status;
				myObject["TotalMony"] = obj.TotalMony;
				myObject["UserImage"] = obj.UserImage;
				myObject["UserPhone"] = obj.UserPhone;
				myObject["DriverPhone"] = obj.DriverPhone;
				myObject["DriverName"] = obj.DriverName;
				myObject["UserID"] = obj.UserID;
				myObject["UserImage"] = obj.UserImage;
				await myObject.SaveAsync();
				// SaveAsync fills in the server-assigned objectId. DeleteRequestAsync and
				// UpdateRequestStatusAsync take this value, and null signals a failed save.
				return myObject.ObjectId;
			}
			catch (Exception ex)
			{
				return null;
			}
		}
		public async Task<bool> DeleteRequestAsync(string ObjectID)
		{
			try
			{
				// An unknown objectId makes the fetch fail, which returns false.
				var find = await ParseObject.GetQuery("Requests")
					.GetAsync(ObjectID);
				await find.DeleteAsync();
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}

		public async Task<List<GetOrderOUTData>> DriverRequestAsync(string UserID)
		{
			try
			{
				// Filters on the requesting user's UserID, oldest first. The overload below adds
				// an exact match on Status.
				var query = ParseObject.GetQuery("Requests")
					.OrderBy("createdAt").WhereEqualTo("UserID", UserID);
				IEnumerable<ParseObject> results = await query.FindAsync();
				List<GetOrderOUTData> list = new List<GetOrderOUTData>();
				foreach (ParseObject value in results)
				{
					var result = new GetOrderOUTData()
					{
						ObjectID = value.ObjectId,
						Longitude = Convert.ToString(value["Longitude"]),
						Latitude = Convert.ToString(value["Latitude"]),
						UserPhone = Convert.ToString(value["UserPhone"]),
						Date = Convert.ToString(value["Date"]),
						UserImage = Convert.ToString(value["UserImage"]),
						TotalMony = Convert.ToString(value["TotalMony"]),
						Status = Convert.ToString(value["Status"]),
						DriverPhone = Convert.ToString(value["DriverPhone"]),
						UserID = Convert.ToString(value["UserID"]),
						UserName = Convert.ToString(value["UserName"]),
						OrderID = Convert.ToString(value["OrderID"]),
						KMPrice = Convert.ToString(value["KMPrice"]),
						determinPlace_lat = Convert.ToString(value["determinPlace_lat"]),
						determinPlace_latFrom = Convert.ToString(value["determinPlace_latFrom"]),
						determinPlace_long = Convert.ToString(value["determinPlace_long"]),
						determinPlace_longFrom = Convert.ToString(value["determinPlace_longFrom"]),
						determinPlace_name = Convert.ToString(value["determinPlace_name"]),
						determinPlace_nameFrom = Convert.ToString(value["determinPlace_nameFrom"]),
						distance = Convert.ToString(value["distance"]),
						DriverName = Convert.ToString(value["DriverName"]),
						isdeterminPlace = Convert.ToString(value["isdeterminPlace"]),
						DriverID = Convert.ToString(value["DriverID"]),						
					};
					list.Add(result);
				}
				return list;
			}
			catch (Exception ex)
			{
				return new List<GetOrderOUTData>();
			}
		}
		public async Task<List<GetOrderOUTData>> DriverRequestAsync(string UserID,string statusID)
		{
			try
			{
				// Status must equal statusID exactly as stored, so "2" does not match a stored
				// number 2.
				var query = ParseObject.GetQuery("Requests")
					.OrderBy("createdAt").WhereEqualTo("UserID", UserID).WhereEqualTo("Status", statusID);
				IEnumerable<ParseObject> results = await query.FindAsync();
				List<GetOrderOUTData> list = new List<GetOrderOUTData>();
				foreach (ParseObject value in results)
				{
					var result = new GetOrderOUTData()
					{
						ObjectID = value.ObjectId,
						Longitude = Convert.ToString(value["Longitude"]),
						Latitude = Convert.ToString(value["Latitude"]),
						UserPhone = Convert.ToString(value["UserPhone"]),
						Date = Convert.ToString(value["Date"]),
						UserImage = Convert.ToString(value["UserImage"]),
						TotalMony = Convert.ToString(value["TotalMony"]),
						Status = Convert.ToString(value["Status"]),
						DriverPhone = Convert.ToString(value["DriverPhone"]),
						UserID = Convert.ToString(value["UserID"]),
						UserName = Convert.ToString(value["UserName"]),
						OrderID = Convert.ToString(value["OrderID"]),
						KMPrice = Convert.ToString(value["KMPrice"]),
						determinPlace_lat = Convert.ToString(value["determinPlace_lat"]),
						determinPlace_latFrom = Convert.ToString(value["determinPlace_latFrom"]),
						determinPlace_long = Convert.ToString(value["determinPlace_long"]),
						determinPlace_longFrom = Convert.ToString(value["determinPlace_longFrom"]),
						determinPlace_name = Convert.ToString(value["determinPlace_name"]),
						determinPlace_nameFrom = Convert.ToString(value["determinPlace_nameFrom"]),
						distance = Convert.ToString(value["distance"]),
						DriverName = Convert.ToString(value["DriverName"]),
						isdeterminPlace = Convert.ToString(value["isdeterminPlace"]),
						DriverID = Convert.ToString(value["DriverID"])
					};
					list.Add(result);
				}
				return list;
			}
			catch (Exception ex)
			{
				return new List<GetOrderOUTData>();
			}
		}
		public async Task<int> UpdateRequestStatusAsync(string ObjectID, string statusID, bool UpdatestatusOnly = false, string userIamge = "")
		{
			try
			{
				// With UpdatestatusOnly false, the driver fields are stamped from the static
				// App.UserName, App.UserId and App.User_phone alongside the status.
				var myObject = await ParseObject.GetQuery("Requests")
						.GetAsync(ObjectID);
				if (UpdatestatusOnly)
				{
					myObject["Status"] = statusID;
				}
				else
				{
					myObject["Status"] = statusID;
					myObject["DriverName"] = App.UserName;
					myObject["DriverID"] = App.UserId;
					myObject["DriverPhone"] = App.User_phone;
					myObject["DriverImage"] = userIamge;
				}
				await myObject.SaveAsync();
				// The status is parsed only after the save. "3" returns 3, while a non-numeric
				// statusID is still saved but returns -1.
				return int.Parse(statusID);
			}
			catch (Exception ex)
			{
				return -1;
			}
		}
		public async Task<bool> updateUsername(string UserID,string username)
		{
			try
			{
				// Loads all customers and takes the earliest one with this UserID. A missing user
				// ends in the catch and returns false.
				var all = await GetUsersAsync();
				var find = all.Where(s => s.UserID == UserID).FirstOrDefault();
				var findOne = await ParseObject.GetQuery("Customers")
						   .GetAsync(find.ObjectID);
				findOne["UserName"] = username;
				await findOne.SaveAsync();
				return true;
			}
			catch (Exception ex)
			{
				return false;
			}
		}
	}
}

/*
 * Wraps JSON-over-POST calls to the booking service in async methods, so the public request
 * methods pass no raw HTTP exceptions to callers. Each one checks connectivity through isOnline,
 * serializes its argument or a fixed body as JSON, and posts it with one shared HttpClient to
 * RestUrl plus an endpoint name. The reply is deserialized into a model. Failures become sentinel
 * values that differ per method: status strings, negative ints, false or null. Most offline paths
 * show a platform toast through DependencyService, in English when App.LangID is 1 and in Arabic
 * otherwise.
 */
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Plugin.Connectivity;


using Newtonsoft.Json;
using Travel.Helpers;
using Travel.Model;
using Xamarin.Forms;
using ModernHttpClient;

namespace Travel.RestClient
{
	/// <summary>
	/// Each instance builds its own HttpClient and endpoint prefix in the constructor, so values
	/// read at construction stay fixed for that instance.
	/// </summary>
	public class RestClient_API
	  {

        /// <summary>
        /// Shared by every request method of this instance, apart from UploadImage, which creates
        /// its own client.
        /// </summary>
        HttpClient client;

        /// <summary>
        /// Base address from the TRAVEL_BOOKING_URL environment variable, with a fallback. It must
        /// end with a slash because paths are appended by plain concatenation. It is read once in
        /// the constructor, so a later change affects only UploadImage, which reads it on each
        /// call.
        /// </summary>
        public string url = Environment.GetEnvironmentVariable("TRAVEL_BOOKING_URL") ?? "https://booking-portal.example/";
        /// <summary>
        /// Empty until the constructor runs, then the base plus "Traveling_API.aspx/". Appending an
        /// endpoint name such as GetConfig gives the full request address.
        /// </summary>
        string RestUrl = "";
        public RestClient_API()
		{
			string path = url + "Traveling_API.aspx/";

			RestUrl = path;
			client = new HttpClient(new NativeMessageHandler());
			// Replies larger than 256000 bytes fail while being buffered. That exception reaches
			// each method's catch block and becomes its failure value.
			client.MaxResponseContentBufferSize = 256000;

		}


		public async Task<ConfigClass> GetConfigs()
		{
			ConfigClass configClass = null;
			if (isOnline())
			{
				ConfigClass Temp = new ConfigClass();
				// string.Format with no placeholders returns the text unchanged, but a brace in
				// the base URL would make it throw a FormatException, and this line sits outside
				// the try block.
				Uri ConfigClassUri = new Uri(string.Format(RestUrl + "GetConfig", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent("{}", Encoding.UTF8, "application/json"))
					{
						// StringContent already sets application/json with a utf-8 charset; this
						// reassignment drops the charset, and every request method repeats it.
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(ConfigClassUri, stringContent);
						if (response.IsSuccessStatusCode)
						{
							Temp = JsonConvert.DeserializeObject<ConfigClass>(await response.Content.ReadAsStringAsync());

							// The server's own status is overwritten. "00" marks any successful
							// HTTP reply whatever its body, and "01" marks any non-success code.
							Temp.status = "00";
						}
						else
						{
							Temp.status = "01";

						}
					}

					return Temp;

				}
				catch (TimeoutException e)
				{
					// Both handlers build the same empty-list result, so callers cannot tell a
					// timeout from any other failure. HttpClient timeouts usually surface as
					// TaskCanceledException and reach the second handler.
					Temp = new ConfigClass();
					Temp.d = new List<Configs>();
					Temp.status = "01";
					Temp.Message = "Time Out ";

					return Temp;
				}
				catch (Exception e)
				{
					Temp = new ConfigClass();
					Temp.d = new List<Configs>();
					Temp.status = "01";
					Temp.Message = "Time Out ";

					return Temp;
				}


			}
			else
			{
				// Offline shows a toast and falls through to return null, while online failures
				// return a filled object.
				DependencyService.Get<IMessage>().LongAlert(App.LangID==1? "check Your Internet Connection ?" :"من فضلك تحقق من الاتصال بالشبكة");

			}
			return configClass;
		}


		/// <summary>
		/// Always returns a UserLoginInfo. On success it is the deserialized reply. Otherwise d
		/// carries Status "-1" for an HTTP failure or exception (with the exception text as
		/// Message) or "-3" when offline. The offline message is localized and no toast is shown.
		/// </summary>
		public async Task<UserLoginInfo> GetUserLoginAsync(UserInfo item)
		{

			UserLoginInfo userinfo = new UserLoginInfo();

			if (isOnline())
			{

				Uri GetUserLoginUri = new Uri(string.Format(RestUrl + "GetUserLogin", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = null;
						response = await client.PostAsync(GetUserLoginUri, stringContent);



						if (response.IsSuccessStatusCode)
						{

							userinfo = JsonConvert.DeserializeObject<UserLoginInfo>(await response.Content.ReadAsStringAsync());
						}
						else
						{
							userinfo.d = new UserLoginInfoData();
                            userinfo.d.Status = "-1";
							userinfo.d.Message = "حدث خطأ ما  حاول مرة اخري";
							return userinfo;
						}
					}
					return userinfo;
				}
				catch (Exception e)
				{
					userinfo.d = new UserLoginInfoData();
					userinfo.d.Status = "-1";
					userinfo.d.Message = e.Message.ToString();
					return userinfo;
				}

			}
			else
			{
				userinfo.d = new UserLoginInfoData();
				userinfo.d.Status = "-3";
				userinfo.d.Message = App.LangID == 1 ? "check Your Internet Connection" : "تحقق من اتصال الإنترنت الخاص بك";
				return userinfo;
			}


		}

		/// <summary>
		/// Returns the deserialized Car on success and the untouched new Car on a non-success code.
		/// Exceptions give d an empty CarsList with status "01", and offline gives null after a
		/// toast.
		/// </summary>
		public async Task<Car> GetAllCarsAsync(int id)
		{

			if (isOnline())
			{
				Car cars = new Car();

				Uri GetOrderUri = new Uri(string.Format(RestUrl + "GetAllCars", string.Empty));
				try
				{

					// The body is built by hand rather than serialized, so the id is sent as a
					// JSON string. For id 3 it becomes {"CarTypeObj":{"CarTypeID":"3"}}.
					using (StringContent stringContent = new StringContent("{\"CarTypeObj\":{\"CarTypeID\":\"" + id.ToString() + "\"}}", Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							cars = JsonConvert.DeserializeObject<Car>(await response.Content.ReadAsStringAsync());
						}
					}
					return cars;
				}
				catch (TimeoutException e)
				{
					cars.d = new Cars();
					cars.d.CarsList = new List<CarsData>();
					cars.d.status = "01";
					cars.d.Message = "Time Out ";

					return cars;
				}
				catch (Exception e)
				{
					cars.d = new Cars();
					cars.d.CarsList = new List<CarsData>();
					cars.d.status = "01";
					cars.d.Message = "Time Out ";

					return cars;
				}

			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return null;
		}



		/// <summary>
		/// Reports the server's boolean d on success. Exceptions and offline both return false.
		/// </summary>
		public async Task<bool> UpdateUserLocation(UserLocation userLocation)
		{

			if (isOnline())
			{
				TrueValue trueValue = new TrueValue();
				Uri GetOrderUri = new Uri(string.Format(RestUrl + "UpdateUserLocation", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(userLocation), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							trueValue = JsonConvert.DeserializeObject<TrueValue>(await response.Content.ReadAsStringAsync());
						}
					}
					return trueValue.d;
				}
				catch (Exception e)
				{

					return false;
				}

			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return false;

		}



		/// <summary>
		/// Never returns null. Failures are written into d as a string starting with "-1" followed
		/// by comma-separated English and Arabic text. The offline case uses the same form instead
		/// of a toast.
		/// </summary>
		public async Task<stringValue> UserRegisteration(UserRegisteration userRegisteration)
		{

			stringValue _stringValue = new stringValue();
			if (isOnline())
			{
				Uri GetOrderUri = new Uri(string.Format(RestUrl + "UserRegisteration", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(userRegisteration), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							_stringValue = JsonConvert.DeserializeObject<stringValue>(await response.Content.ReadAsStringAsync());
						}
						else
						{
							_stringValue.d = "-1, an error occurred ,حدث خطأ ";
						}
					}
					return _stringValue;
				}
				catch (Exception e)
				{
					_stringValue.d = "-1, an error occurred ,حدث خطأ ";
					return _stringValue;
				}

			}
			else
			{
				_stringValue.d = "-1 ,check Your Internet Connection ,تحقق من اتصال الإنترنت الخاص بك";
				return _stringValue;

			}

		}



		/// <summary>
		/// Returns the int d from the reply; exceptions and offline give -1.
		/// </summary>
		public async Task<int> OrderCar(OrderCar orderCar)
		{

			if (isOnline())
			{
				IntValue intvalue = new IntValue();

				Uri OrderCarUri = new Uri(string.Format(RestUrl + "OrderCar", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(orderCar), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(OrderCarUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							intvalue = JsonConvert.DeserializeObject<IntValue>(await response.Content.ReadAsStringAsync());
						}
					}
					return intvalue.d;
				}
				catch (Exception e)
				{
					return -1;
				}

			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return -1;

		}


		/// <summary>
		/// Satatus is set to "00" after any completed request, even a non-success code that leaves
		/// OrderOUT empty. Exceptions give "01" with Message "Time Out ", and offline gives null
		/// after a toast.
		/// </summary>
		public async Task<GetOrderOUT> GetOrderSumarize(GetOrderIN item)
		{

			if (isOnline())
			{
				GetOrderOUT OrderOUT = new GetOrderOUT();

				Uri GetOrderUri = new Uri(string.Format(RestUrl + "GetOrderSumarize", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = null;

						response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							OrderOUT = JsonConvert.DeserializeObject<GetOrderOUT>(await response.Content.ReadAsStringAsync());
						}
						OrderOUT.Satatus = "00";
						return OrderOUT;
					}

				}
				catch (Exception e)
				{
					OrderOUT.Satatus = "01";
					OrderOUT.Message = "Time Out ";
					return OrderOUT;
				}
			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return null;
		}

		/// <summary>
		/// Follows the same result rules as GetOrderSumarize but posts to the GetOrders endpoint.
		/// </summary>
		public async Task<GetOrderOUT> GetOrderAsync(GetOrderIN item)
		{


			if (isOnline())
			{
				GetOrderOUT OrderOUT = new GetOrderOUT();

				Uri GetOrderUri = new Uri(string.Format(RestUrl + "GetOrders", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = null;

						response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							OrderOUT = JsonConvert.DeserializeObject<GetOrderOUT>(await response.Content.ReadAsStringAsync());
						}
						OrderOUT.Satatus = "00";
						return OrderOUT;
					}

				}
				catch (Exception e)
				{
					OrderOUT.Satatus = "01";
					OrderOUT.Message = "Time Out ";
					return OrderOUT;
				}
			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return null;
		}

		/// <summary>
		/// Returns the reply's int d; exceptions and offline both give 0.
		/// </summary>
		public async Task<int> GetOrderStatusAsync(GetOrderIN item)
		{

			if (isOnline())
			{
				IntValue OrderOUT = new IntValue();

				Uri GetOrderUri = new Uri(string.Format(RestUrl + "GetOrderStatus", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = null;

						response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							OrderOUT = JsonConvert.DeserializeObject<IntValue>(await response.Content.ReadAsStringAsync());
						}

						return OrderOUT.d;
					}

				}
				catch (Exception e)
				{

					return 0;
				}
			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return 0;
		}

		/// <summary>
		/// Posts the same body to the same OrderProcess endpoint as OrderProcess, but returns the
		/// whole OrderProcessClass. status starts at -1 and is forced to 1 only after a successful
		/// reply is deserialized, replacing whatever the server sent.
		/// </summary>
		public async Task<OrderProcessClass> OrderProcessOptmized(OrderProces order)
		{
			OrderProcessClass Output = new OrderProcessClass();
			Output.status = -1;
			if (isOnline())
			{
				Uri GetOrderUri = new Uri(string.Format(RestUrl + "OrderProcess", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(order), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							Output = JsonConvert.DeserializeObject<OrderProcessClass>(await response.Content.ReadAsStringAsync());
							Output.status = 1;
							return Output;

						}
						else
						{
							// The non-success and exception paths await an alert on
							// Application.Current.MainPage, so a main page must exist. They return
							// with status still -1.
							await Application.Current.MainPage.DisplayAlert("Error ", "samething wrong", "Ok");

							return Output;
						}
					}

				}
				catch (Exception e)
				{
					await Application.Current.MainPage.DisplayAlert("Error ", "samething wrong", "Ok");

					return Output;
				}
			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

				return Output;

			}

		}

		/// <summary>
		/// Int variant of the OrderProcess call. It returns the reply's d, or -1 on exception or
		/// offline, without any alert.
		/// </summary>
		public async Task<int> OrderProcess(OrderProces order)
		{

			if (isOnline())
			{
				IntValue trueValue = new IntValue();
				Uri GetOrderUri = new Uri(string.Format(RestUrl + "OrderProcess", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(order), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							trueValue = JsonConvert.DeserializeObject<IntValue>(await response.Content.ReadAsStringAsync());
						}
					}
					return trueValue.d;
				}
				catch (Exception e)
				{
					return -1;
				}

			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return -1;

		}


		/// <summary>
		/// Returns the deserialized Biller on success and an empty one on a non-success code. An
		/// exception yields d with status "-1" and the exception text as Message. Offline yields
		/// null after a toast.
		/// </summary>
		public async Task<Biller> GetBillerAsync(BillerIn item)
		{


			if (isOnline())
			{
				Biller biller = new Biller();

				Uri GetBillerUri = new Uri(string.Format(RestUrl + "GetBiller", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = null;

						response = await client.PostAsync(GetBillerUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							biller = JsonConvert.DeserializeObject<Biller>(await response.Content.ReadAsStringAsync());
						}
						return biller;
					}
				}
				catch (Exception e)
				{
					biller.d = new BillerDate();
					biller.d.status = "-1";
					biller.d.Message = e.Message.ToString();
					return biller;
				}
			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return null;


		}

		/// <summary>
		/// Returns the reply's int d. Exceptions and offline use -11, not the -1 used by OrderCar
		/// and OrderProcess.
		/// </summary>
		public async Task<int> UpdateProfile(ProfileClass item)
		{

			if (isOnline())
			{
				IntValue trueValue = new IntValue();



				Uri GetOrderUri = new Uri(string.Format(RestUrl + "UpdateProfile", string.Empty));
				try
				{


					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							trueValue = JsonConvert.DeserializeObject<IntValue>(await response.Content.ReadAsStringAsync());
						}
					}
					return trueValue.d;
				}
				catch (Exception ar)
				{

					return -11;
				}

			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return -11;

		}








		/// <summary>
		/// Follows the same pattern and -11 sentinel as UpdateProfile, posting to RatingDriver.
		/// </summary>
		public async Task<int> RatingDriver(RatingDriver item)
		{

			if (isOnline())
			{
				IntValue trueValue = new IntValue();
				Uri GetOrderUri = new Uri(string.Format(RestUrl + "RatingDriver", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							trueValue = JsonConvert.DeserializeObject<IntValue>(await response.Content.ReadAsStringAsync());
						}
					}
					return trueValue.d;
				}
				catch (Exception e)
				{
					return -11;
				}

			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return -11;

		}


		/// <summary>
		/// Follows the same pattern and -11 sentinel, posting a complaintIn to insertNewComplaint.
		/// </summary>
		public async Task<int> insertNewComplaint(complaintIn item)
		{

			if (isOnline())
			{
				IntValue trueValue = new IntValue();
				Uri GetOrderUri = new Uri(string.Format(RestUrl + "insertNewComplaint", string.Empty));
				try
				{

					using (StringContent stringContent = new StringContent(JsonConvert.SerializeObject(item), Encoding.UTF8, "application/json"))
					{
						stringContent.Headers.ContentType =
							new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
						HttpResponseMessage response = await client.PostAsync(GetOrderUri, stringContent);

						if (response.IsSuccessStatusCode)
						{
							trueValue = JsonConvert.DeserializeObject<IntValue>(await response.Content.ReadAsStringAsync());
						}
					}
					return trueValue.d;
				}
				catch (Exception e)
				{
					return -11;
				}

			}
			else
			{
				DependencyService.Get<IMessage>().LongAlert(App.LangID == 1 ? "check Your Internet Connection ?" : "من فضلك تحقق من الاتصال بالشبكة");

			}
			return -11;

		}





	/// <summary>
	/// Uploads a media file as multipart form data to url plus "api/UploadImage/UploadImage",
	/// outside the Traveling_API.aspx prefix. It uses its own short-lived HttpClient, checks
	/// neither connectivity nor the response status, and lets exceptions propagate. A null file
	/// returns "-1$ No files".
	/// </summary>
	private async Task<string> UploadImage(MediaFile _mediaFile)
		{
			if (_mediaFile != null)
			{
				using MultipartFormDataContent content = new MultipartFormDataContent();
				// The form field name and the file name, which is the file's full path, are
				// wrapped in literal double quotes. Disposing content at method end also disposes
				// the stream content that wraps the media stream.
				content.Add(new StreamContent(_mediaFile.GetStream()), "\"file\"", "\"" + _mediaFile.Path + "\"");

				using var client = new HttpClient();

				var uri = url + "api/UploadImage/UploadImage";

				using var response = await client.PostAsync(uri, content);
				// The raw reply text is returned with every double quote stripped, so a JSON
				// string reply "abc" comes back as abc.
				return(await response.Content.ReadAsStringAsync()).Replace("\"", ""); ;
			}

			return "-1$ No files";
		}


		/// <summary>
		/// Reads the connectivity plugin's current flag, which reports a network connection, not
		/// that the service is reachable.
		/// </summary>
		public bool isOnline()
		{
			return CrossConnectivity.Current.IsConnected;
		}
		}
 }

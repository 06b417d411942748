// Stand-in for the Parse .NET SDK (not served here): a small client of the Parse REST API, called
// members only. It talks to the real parse-server npm package that stubs/run.sh starts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Parse
{
    public class ParseException : Exception
    {
        public ParseException(int code, string message) : base(message)
        {
            Code = code;
        }

        public int Code { get; }
    }

    public static class ParseClient
    {
        public class Configuration
        {
            public string ApplicationId { get; set; }
            public string Server { get; set; }
            public string WindowsKey { get; set; }
        }

        static Configuration configuration;
        static readonly HttpClient http = new HttpClient();

        public static void Initialize(Configuration config)
        {
            configuration = config;
        }

        internal static async Task<JToken> RequestAsync(HttpMethod method, string path, JObject body = null)
        {
            var request = new HttpRequestMessage(method, configuration.Server.TrimEnd('/') + "/" + path);
            request.Headers.Add("X-Parse-Application-Id", configuration.ApplicationId);
            request.Headers.Add("X-Parse-Windows-Key", configuration.WindowsKey);
            if (body != null)
                request.Content = new StringContent(body.ToString(Formatting.None), Encoding.UTF8, "application/json");
            var response = await http.SendAsync(request);
            var reply = JToken.Parse(await response.Content.ReadAsStringAsync());
            if (!response.IsSuccessStatusCode)
                throw new ParseException((int?)reply["code"] ?? (int)response.StatusCode, (string)reply["error"]);
            return reply;
        }

        internal static object Decode(JToken token)
        {
            // Only Date values become .NET objects here; pointers, files and geo points stay as
            // raw JSON, where the real SDK decodes them into ParseObject, ParseFile and
            // ParseGeoPoint.
            if (token is JObject obj && (string)obj["__type"] == "Date")
                return DateTime.Parse((string)obj["iso"]).ToUniversalTime();
            return token is JValue value ? value.Value : token;
        }
    }

    public class ParseObject
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        readonly HashSet<string> changed = new HashSet<string>();

        public ParseObject(string className)
        {
            ClassName = className;
        }

        public string ClassName { get; }
        public string ObjectId { get; private set; }

        protected virtual string Endpoint => "classes/" + ClassName;

        public object this[string key]
        {
            get
            {
                if (!values.TryGetValue(key, out var value))
                    throw new KeyNotFoundException("The key " + key + " is not on this " + ClassName + " object.");
                return value;
            }
            set
            {
                values[key] = value;
                changed.Add(key);
            }
        }

        public static ParseQuery<ParseObject> GetQuery(string className)
        {
            return new ParseQuery<ParseObject>(className);
        }

        internal static ParseObject FromJson(string className, JObject json)
        {
            var po = new ParseObject(className) { ObjectId = (string)json["objectId"] };
            foreach (var property in json.Properties().Where(p => p.Name != "objectId"))
                po.values[property.Name] = ParseClient.Decode(property.Value);
            return po;
        }

        public async Task SaveAsync()
        {
            var body = new JObject();
            foreach (var key in changed)
                body[key] = values[key] == null ? JValue.CreateNull() : JToken.FromObject(values[key]);
            if (ObjectId == null)
                ObjectId = (string)(await ParseClient.RequestAsync(HttpMethod.Post, Endpoint, body))["objectId"];
            else
                await ParseClient.RequestAsync(HttpMethod.Put, Endpoint + "/" + ObjectId, body);
            changed.Clear();
        }

        public Task DeleteAsync()
        {
            return ParseClient.RequestAsync(HttpMethod.Delete, Endpoint + "/" + ObjectId);
        }
    }

    public class ParseInstallation : ParseObject
    {
        ParseInstallation() : base("_Installation")
        {
            // The id is new in each run here, while the real SDK keeps the installation id on the
            // device, so it stays the same across launches.
            this["installationId"] = Guid.NewGuid().ToString();
            this["deviceType"] = "android";
        }

        public static ParseInstallation CurrentInstallation { get; } = new ParseInstallation();
        protected override string Endpoint => "installations";
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly JObject where = new JObject();
        readonly List<string> order = new List<string>();

        public ParseQuery(string className)
        {
            this.className = className;
        }

        ParseQuery<T> Copy(Action<ParseQuery<T>> change)
        {
            var copy = new ParseQuery<T>(className);
            copy.where.Merge(where);
            copy.order.AddRange(order);
            change(copy);
            return copy;
        }

        public ParseQuery<T> OrderBy(string key) => Copy(q => q.order.Add(key));
        public ParseQuery<T> WhereEqualTo(string key, object value) => Copy(q => q.where[key] = JToken.FromObject(value));

        async Task<IEnumerable<T>> RunAsync(int? limit)
        {
            var query = "where=" + Uri.EscapeDataString(where.ToString(Formatting.None));
            if (order.Count > 0)
                query += "&order=" + Uri.EscapeDataString(string.Join(",", order));
            if (limit.HasValue)
                query += "&limit=" + limit;
            var reply = await ParseClient.RequestAsync(HttpMethod.Get, "classes/" + className + "?" + query);
            return reply["results"].Select(r => (T)ParseObject.FromJson(className, (JObject)r)).ToList();
        }

        public Task<IEnumerable<T>> FindAsync() => RunAsync(null);

        public async Task<T> FirstAsync()
        {
            var first = (await RunAsync(1)).FirstOrDefault();
            if (first == null)
                throw new ParseException(101, "No results matched the query.");
            return first;
        }

        public async Task<T> GetAsync(string objectId)
        {
            var reply = await ParseClient.RequestAsync(HttpMethod.Get, "classes/" + className + "/" + Uri.EscapeDataString(objectId));
            return (T)ParseObject.FromJson(className, (JObject)reply);
        }
    }

    public static class ParseCloud
    {
        public static async Task<T> CallFunctionAsync<T>(string name, IDictionary<string, object> parameters)
        {
            var reply = await ParseClient.RequestAsync(HttpMethod.Post, "functions/" + name, JObject.FromObject(parameters));
            return reply["result"].ToObject<T>();
        }
    }
}

// Stand-in for the booking service (Traveling_API.aspx and the image upload) and for the map
// services the app calls (Geoapify routing, reverse geocoding and autocomplete; Google place
// details). Every answer is worked out from the request and what the server has stored; the
// registration code "sent by SMS" is written to the log.
using System.Text.Json;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
var app = builder.Build();
var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
var uploads = Path.Combine(Environment.GetEnvironmentVariable("TRAVEL_UPLOADS") ?? Path.GetTempPath(), "uploads");
Directory.CreateDirectory(uploads);
var storePath = Environment.GetEnvironmentVariable("TRAVEL_SERVER_STORE");
var store = storePath != null && File.Exists(storePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storePath)) : new Store();
var services = data["services"].AsArray();
var places = data["places"].AsArray();
string carTypes = string.Join("*", services.Select(s => $"{s["id"]}#{s["arabic"]}#{s["english"]}#{s["kmPrice"]}#{s["image"]}#0#{s["fromPrice"]}"));

app.MapPost("/Traveling_API.aspx/{method}", async (string method, HttpRequest request) =>
{
    var body = await JsonNode.ParseAsync(request.Body);
    lock (store)
    {
        object d = method switch
        {
            "UserRegisteration" => store.Register(body["userRegisteration"], app.Logger),
            "GetUserLogin" => store.Login(body["userInfo"], carTypes, (string)data["appConstraint"]),
            "UpdateProfile" => store.UpdateProfile(body["profile"]),
            "RatingDriver" => store.Rate(body["RatingDriverobj"]),
            "insertNewComplaint" => store.Complain(body["complaintObj"]),
            "OrderCar" => store.Order(body["orderCar"]),
            "GetBiller" => store.Bill(body["billerIn"]),
            _ => null
        };
        if (storePath != null)
            File.WriteAllText(storePath, JsonSerializer.Serialize(store));
        return d == null ? Results.NotFound() : Results.Json(new { d });
    }
});

app.MapPost("/api/UploadImage/UploadImage", async (HttpRequest request) =>
{
    var form = await request.ReadFormAsync();
    var file = form.Files["file"] ?? form.Files.FirstOrDefault(f => f.Name.Trim('"') == "file");
    if (file == null)
        return Results.Json("-1$No file");
    var name = Guid.NewGuid().ToString("N") + Path.GetExtension(file.FileName.Trim('"'));
    await using (var saved = File.Create(Path.Combine(uploads, name)))
        await file.CopyToAsync(saved);
    return Results.Json("00$uploads/" + name);
});

app.MapGet("/uploads/{name}", (string name) =>
{
    var path = Path.Combine(uploads, Path.GetFileName(name));
    return File.Exists(path) ? Results.File(path, "image/" + Path.GetExtension(path).TrimStart('.')) : Results.NotFound();
});

// What the server has stored, for the tests to check what reached it.
app.MapGet("/state", () => { lock (store) return Results.Json(store); });

double Metres(double lat1, double lon1, double lat2, double lon2)
{
    double Rad(double d) => d * Math.PI / 180;
    var a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
    return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
}

JsonObject Feature(JsonNode place) => new()
{
    ["type"] = "Feature",
    ["properties"] = new JsonObject
    {
        ["result_type"] = "street",
        ["formatted"] = (string)place["name"],
        ["lat"] = (double)place["lat"],
        ["lon"] = (double)place["lon"],
        ["place_id"] = (string)place["id"]
    }
};

app.MapGet("/v1/routing", (string waypoints) =>
{
    var points = waypoints.Split('|').Select(w => w.Split(',').Select(double.Parse).ToArray()).ToList();
    // The distance is the sum of great-circle legs between the waypoints (haversine on a sphere of
    // radius 6371 km), and the geometry joins them with straight lines; Geoapify measures along
    // the road network. The mode query value is never read.
    double distance = 0;
    for (int i = 1; i < points.Count; i++)
        distance += Metres(points[i - 1][0], points[i - 1][1], points[i][0], points[i][1]);
    var line = new JsonArray(points.Select(p => (JsonNode)new JsonArray(p[1], p[0])).ToArray());
    // The time assumes a steady 40 km/h, which is 40 / 3.6 ≈ 11.11 m/s, so 10000 m gives 900.0 s;
    // Geoapify works it out from road speeds.
    return Results.Json(new JsonObject
    {
        ["type"] = "FeatureCollection",
        ["features"] = new JsonArray(new JsonObject
        {
            ["type"] = "Feature",
            ["properties"] = new JsonObject
            {
                ["mode"] = "drive",
                ["distance"] = (int)Math.Round(distance),
                ["time"] = Math.Round(distance / (40 / 3.6), 1),
                ["waypoints"] = new JsonArray(points.Select((p, i) => (JsonNode)new JsonObject { ["location"] = new JsonArray(p[1], p[0]), ["original_index"] = i }).ToArray())
            },
            ["geometry"] = new JsonObject { ["type"] = "MultiLineString", ["coordinates"] = new JsonArray(line) }
        })
    });
});

// Reverse geocoding only picks the nearest entries of the fixed places list by great-circle
// distance, one unless limit says otherwise, and reports each one as a street with its stored name
// however far away it lies. Geoapify resolves the actual address at the point.
app.MapGet("/v1/geocode/reverse", (double lat, double lon, int? limit) => Results.Json(new JsonObject
{
    ["type"] = "FeatureCollection",
    ["features"] = new JsonArray(places.OrderBy(p => Metres(lat, lon, (double)p["lat"], (double)p["lon"]))
        .Take(limit ?? 1).Select(p => (JsonNode)Feature(p)).ToArray())
}));

// Autocomplete is a case-insensitive substring match on the stored place names, returned in list
// order, where Geoapify searches real addresses.
app.MapGet("/v1/geocode/autocomplete", (string text) => Results.Json(new JsonObject
{
    ["type"] = "FeatureCollection",
    ["features"] = new JsonArray(places.Where(p => ((string)p["name"]).Contains(text, StringComparison.OrdinalIgnoreCase))
        .Select(p => (JsonNode)Feature(p)).ToArray())
}));

// Place details carry only the id, name and location from the same list, with NOT_FOUND for an id
// that is not there.
app.MapGet("/maps/api/place/details/json", (string placeid) =>
{
    var place = places.FirstOrDefault(p => (string)p["id"] == placeid);
    return Results.Json(place == null ? new JsonObject { ["status"] = "NOT_FOUND" } : new JsonObject
    {
        ["status"] = "OK",
        ["result"] = new JsonObject
        {
            ["place_id"] = placeid,
            ["name"] = (string)place["name"],
            ["geometry"] = new JsonObject { ["location"] = new JsonObject { ["lat"] = (double)place["lat"], ["lng"] = (double)place["lon"] } }
        }
    });
});

app.Run();

class User
{
    public int UserID { get; set; }
    public string Phone { get; set; }
    public string Code { get; set; }
    public string UserName { get; set; } = "";
    public string Email { get; set; } = "";
    public string Image { get; set; } = "";
}

class Order
{
    public int OrderId { get; set; }
    public DateTime Placed { get; set; }
    public JsonNode Request { get; set; }
}

class Store
{
    public List<User> Users { get; set; } = new();
    public List<Order> Orders { get; set; } = new();
    public List<JsonNode> Ratings { get; set; } = new();
    public List<JsonNode> Complaints { get; set; } = new();
    readonly Random random = new();

    User Find(JsonNode id) => Users.FirstOrDefault(u => u.UserID.ToString() == id?.ToString());

    public string Register(JsonNode r, ILogger log)
    {
        string phone = (string)r["User_phone"];
        if (phone == null || phone.Length != 12 || !phone.StartsWith("249") || !phone.All(char.IsDigit))
            return "-1,The phone number is not valid,رقم الهاتف غير صحيح";
        var user = Users.FirstOrDefault(u => u.Phone == phone);
        if (user == null)
            Users.Add(user = new User { UserID = 1000 + Users.Count + 1, Phone = phone });
        user.Code = random.Next(1000, 10000).ToString();
        log.LogInformation("SMS to {Phone}: {Code}", phone, user.Code);
        return "0,The code was sent by SMS,تم إرسال الرمز برسالة";
    }

    public object Login(JsonNode r, string carTypes, string appConstraint)
    {
        var user = Users.FirstOrDefault(u => u.Phone == (string)r["UserEmailorPhone"]);
        if (user == null || user.Code != (string)r["Password"])
            return new { Status = "-1", Message = "The phone or the code is wrong,رقم الهاتف أو الرمز غير صحيح" };
        return new
        {
            UserID = user.UserID.ToString(), Status = "00", user.UserName, user.Phone, UserType = "1", CarType = carTypes,
            Message = "Welcome,مرحبا", UserEmail = user.Email, AppConstraint = appConstraint, UserCar = "", UserImage = user.Image, IsLogin = true
        };
    }

    public int UpdateProfile(JsonNode r)
    {
        var user = Find(r["UserId"]);
        string item = (string)r["NewItem1"];
        if (user == null || string.IsNullOrEmpty(item))
            return 0;
        switch ((string)r["ProcessID"])
        {
            case "1": user.UserName = item; return 1;
            case "2": user.Phone = item; return 1;
            case "3": user.Email = item; return 1;
            case "4":
                if (item != user.Code || (string)r["NewItem2"] != (string)r["NewItem3"] || string.IsNullOrEmpty((string)r["NewItem2"]))
                    return 0;
                user.Code = (string)r["NewItem2"];
                return 1;
            case "5": user.Image = item; return 1;
            default: return 0;
        }
    }

    public int Rate(JsonNode r)
    {
        int rating = (int)r["rating"];
        if (Find(r["userid"]) == null || rating < 1 || rating > 5)
            return 0;
        Ratings.Add(r.DeepClone());
        return 1;
    }

    public int Complain(JsonNode r)
    {
        if (Find(r["userid"]) == null || string.IsNullOrWhiteSpace((string)r["complaintBody"]))
            return 0;
        Complaints.Add(r.DeepClone());
        return 1;
    }

    public int Order(JsonNode r)
    {
        if (Find(r["UserID"]) == null || string.IsNullOrEmpty((string)r["DriverID"]))
            return 0;
        // A request to the same driver is waited on for a minute before another is taken.
        if (Orders.Any(o => (string)o.Request["UserID"] == (string)r["UserID"] && (string)o.Request["DriverID"] == (string)r["DriverID"] && DateTime.UtcNow - o.Placed < TimeSpan.FromMinutes(1)))
            return -3;
        var order = new Order { OrderId = Orders.Count + 1, Placed = DateTime.UtcNow, Request = r.DeepClone() };
        Orders.Add(order);
        return order.OrderId;
    }

    public object Bill(JsonNode r)
    {
        var order = Orders.FirstOrDefault(o => o.OrderId == (int)r["OrderId"]);
        if (order == null)
            return new { status = "-1", Message = "No such order" };
        var q = order.Request;
        return new
        {
            status = "00", UserName = Find(q["UserID"]).UserName,
            S_Latitude = (string)q["determinPlace_lat_From"], S_Longitude = (string)q["determinPlace_long_From"],
            E_Latitude = (string)q["determinPlace_lat"], E_Longitude = (string)q["determinPlace_long"],
            KMPrice = "", TotalMony = (string)q["TripTotalPrice"], FromPrice = ""
        };
    }
}

// Stand-in for the AllaVex game server (a game's server is not rebuilt): the host and the routes. A small ASP.NET Core
// program on http://127.0.0.1:5055 (or --urls URL / --port N / ASPNETCORE_URLS) that answers the /v1/... routes
// ServerCommunicator calls, the way its callers read the answers: the reading routes that serve a document as it is
// are listed in data/routes.json (game/<name> = the balance data/game/<name>.json, with an ETag; player/<name> = the
// player's document as it is now), the others are the handlers below, which read and change the GameState.
// Requests: parameters in the query (GET/DELETE) or a form / JSON body (POST/PUT), "city-id" as a header or parameter,
// "Authorization: Bearer <token>" once logged in (not enforced). Each request is logged (method, path, status);
// a failure answers {"name","message","code","status"} (Yii2 style: "status" the HTTP status, "code" the game's error
// code or 0; ServerRequest makes IErrorData.ErrorType of a non-zero "code", else of the HTTP status, and ErrorMessage
// of "message").
// Tests: GameServerHost.Start(url, dataDir) starts it in-process, StateOf(app) is its state, Stop(app) stops it.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AllaVex.GameServer;

public static class Program
{
    public static int Main(string[] args)
    {
        string url = null, dataDir = null;
        for (var i = 0; i < args.Length; i++)
        {
            var arg = args[i];
            string Next() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("a value must follow " + arg);
            if (arg == "--urls") url = Next();
            else if (arg.StartsWith("--urls=")) url = arg["--urls=".Length..];
            else if (arg == "--port") url = "http://127.0.0.1:" + Next();
            else if (arg == "--data") dataDir = Next();
            else if (int.TryParse(arg, out var port)) url = "http://127.0.0.1:" + port;
            else
            {
                Console.Error.WriteLine("usage: GameServer [--urls URL | --port N | N] [--data DIR]   (default " + GameServerHost.DefaultUrl + ")");
                return 2;
            }
        }
        url ??= Environment.GetEnvironmentVariable("ASPNETCORE_URLS") is { Length: > 0 } env ? env : GameServerHost.DefaultUrl;
        var app = GameServerHost.Build(url, dataDir);
        app.Lifetime.ApplicationStarted.Register(() =>
            Console.WriteLine("[GameServer] listening on " + url + ", data " + GameServerHost.StateOf(app).DataDir));
        app.Run();
        return 0;
    }
}

/// <summary>A route's work: reads the request, reads/changes the state (under its lock), returns the answer:
/// a JsonNode, a string of JSON, a number or bool (sent as JSON text), or a BalanceDoc.</summary>
public delegate object Handler(Req req, GameState state);

/// <summary>A request as the handlers read it: the route values and the parameters of query, form and JSON body.</summary>
public sealed class Req
{
    public HttpContext Http { get; init; }
    public Dictionary<string, string> Params { get; } = new(StringComparer.OrdinalIgnoreCase);

    public string Str(string name, string fallback = null) =>
        Params.TryGetValue(name, out var value) ? value
        : Http.Request.RouteValues.TryGetValue(name, out var route) && route != null ? route.ToString()
        : Http.Request.Headers.TryGetValue(name, out var header) ? header.ToString()
        : fallback;

    public int Int(string name) =>
        int.TryParse(Str(name), out var value) ? value : throw new GameError(400, "parameter '" + name + "' must be a number");

    public int Int(string name, int fallback) => int.TryParse(Str(name), out var value) ? value : fallback;

    /// <summary>A parameter that holds JSON text (etags, coordinates, ids, products).</summary>
    public JsonNode Json(string name)
    {
        var text = Str(name) ?? throw new GameError(400, "parameter '" + name + "' is missing");
        try { return JsonNode.Parse(text); }
        catch (JsonException) { throw new GameError(400, "parameter '" + name + "' is not JSON: " + text); }
    }

    public static async Task<Req> Read(HttpContext http)
    {
        var req = new Req { Http = http };
        foreach (var pair in http.Request.Query) req.Params[pair.Key] = pair.Value.ToString();
        if (http.Request.HasFormContentType)
        {
            foreach (var pair in await http.Request.ReadFormAsync()) req.Params[pair.Key] = pair.Value.ToString();
        }
        else if (http.Request.ContentType?.Contains("json", StringComparison.OrdinalIgnoreCase) == true)
        {
            using var reader = new StreamReader(http.Request.Body);
            var text = await reader.ReadToEndAsync();
            if (!string.IsNullOrWhiteSpace(text) && JsonNode.Parse(text) is JsonObject body)
                foreach (var pair in body)
                    req.Params[pair.Key] = pair.Value is JsonValue v && v.TryGetValue(out string s) ? s : pair.Value?.ToJsonString();
        }
        return req;
    }
}

public static class GameServerHost
{
    public const string DefaultUrl = "http://127.0.0.1:5055";

    /// <summary>Builds and starts the stand-in in this process (for a test's collection fixture).</summary>
    public static WebApplication Start(string url = DefaultUrl, string dataDir = null)
    {
        var app = Build(url, dataDir);
        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }

    /// <summary>Stops what <see cref="Start"/> started and frees the port.</summary>
    public static void Stop(WebApplication app)
    {
        app.StopAsync().GetAwaiter().GetResult();
        ((IAsyncDisposable)app).DisposeAsync().AsTask().GetAwaiter().GetResult();
    }

    /// <summary>The stand-in's state: the player's documents (Snapshot, Player), Reset, AdvanceTime.</summary>
    public static GameState StateOf(WebApplication app) => app.Services.GetRequiredService<GameState>();

    public static WebApplication Build(string url = DefaultUrl, string dataDir = null)
    {
        dataDir ??= FindDataDir();
        var state = new GameState(dataDir);
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        builder.Services.AddSingleton(state);
        var app = builder.Build();

        app.Use(async (http, next) =>
        {
            try
            {
                await next();
            }
            catch (GameError e)
            {
                await WriteError(http, e.Status, e.Code, e.Message);
            }
            catch (Exception e)
            {
                Console.WriteLine("[GameServer] " + http.Request.Method + " " + http.Request.Path + ": " + e);
                await WriteError(http, 500, 500, e.GetType().Name + ": " + e.Message);
            }
            var auth = http.Request.Headers.Authorization.Count > 0 ? "" : " (no token)";
            Console.WriteLine($"[GameServer] {http.Request.Method} {http.Request.Path}{http.Request.QueryString} -> {http.Response.StatusCode}{auth}");
        });
        // unknown route (404), wrong method (405), ...: the error body the client reads
        app.UseStatusCodePages(context =>
            WriteError(context.HttpContext, context.HttpContext.Response.StatusCode, context.HttpContext.Response.StatusCode,
                (context.HttpContext.Response.StatusCode == 404 ? "Page not found: " : "Refused: ") +
                context.HttpContext.Request.Method + " " + context.HttpContext.Request.Path));

        MapDeclaredRoutes(app, state);
        MapRoutes(app);
        OrderRoutes.Map(app);
        FieldsAndPowerRoutes.Map(app);
        SocialRoutes.Map(app);
        NotificationRoutes.Map(app);
        return app;
    }

    private static string FindDataDir()
    {
        foreach (var dir in new[] { AppContext.BaseDirectory, Path.GetDirectoryName(typeof(GameServerHost).Assembly.Location) ?? "" })
            if (File.Exists(Path.Combine(dir, "data", "routes.json")))
                return Path.Combine(dir, "data");
        throw new DirectoryNotFoundException("GameServer: no data/routes.json beside " + AppContext.BaseDirectory);
    }

    private static Task WriteError(HttpContext http, int status, int code, string message)
    {
        if (http.Response.HasStarted) return Task.CompletedTask;
        http.Response.Clear();
        http.Response.StatusCode = status;
        http.Response.ContentType = "application/json; charset=utf-8";
        var body = new JsonObject
        {
            ["name"] = ReasonPhrase(status),
            ["message"] = message,
            ["code"] = code == status ? 0 : code, // ServerRequest: a non-zero "code" is the ErrorType, else the HTTP status
            ["status"] = status,
        };
        return http.Response.WriteAsync(body.ToJsonString(GameState.WriteOptions));
    }

    private static string ReasonPhrase(int status) =>
        Microsoft.AspNetCore.WebUtilities.ReasonPhrases.GetReasonPhrase(status) is { Length: > 0 } phrase ? phrase : "Error";

    /// <summary>Adds a route: <paramref name="handler"/> runs under the state's lock and its answer is sent as JSON.</summary>
    public static void Map(WebApplication app, string method, string pattern, Handler handler)
    {
        app.MapMethods(pattern, new[] { method }, async (HttpContext http) =>
        {
            var state = http.RequestServices.GetRequiredService<GameState>();
            var req = await Req.Read(http);
            object result;
            lock (state) result = handler(req, state);
            http.Response.ContentType = "application/json; charset=utf-8";
            string text;
            switch (result)
            {
                case BalanceDoc doc:
                    http.Response.Headers.ETag = doc.ETag;
                    text = doc.Json.Replace("{server}", http.Request.Scheme + "://" + http.Request.Host);
                    break;
                case JsonNode node: text = node.ToJsonString(GameState.WriteOptions); break;
                case string s: text = s; break;
                case bool b: text = b ? "true" : "false"; break;
                case null: text = "null"; break;
                default: text = Convert.ToString(result, System.Globalization.CultureInfo.InvariantCulture); break;
            }
            await http.Response.WriteAsync(text);
        });
    }

    /// <summary>The routes of data/routes.json "read": "METHOD /pattern": "game/name" | "player/name".</summary>
    private static void MapDeclaredRoutes(WebApplication app, GameState state)
    {
        var routes = GameState.ParseFile(Path.Combine(state.DataDir, "routes.json"));
        foreach (var (route, target) in (JsonObject)routes["read"])
        {
            var parts = route.Split(' ', 2);
            var source = ((string)target).Split('/', 2);
            if (source[0] == "game")
            {
                state.Balance(source[1]); // fails now if the file is missing
                Map(app, parts[0], parts[1], (_, st) => st.Balance(source[1]));
            }
            else
            {
                Map(app, parts[0], parts[1], (_, st) => st.View(st.Player(source[1])));
            }
        }
        var cacheKeys = (JsonObject)routes["cache"];

        // CommandLoadGameBalance: the current ETag of each balance route (the client skips the routes it holds)
        Map(app, "GET", "/v1/game/cache", (req, st) =>
        {
            var etags = new JsonObject();
            if (req.Str("etags") != null && req.Json("etags") is JsonObject asked)
                foreach (var (key, _) in asked) etags[key] = "";
            foreach (var (key, doc) in cacheKeys) etags[key] = st.Balance((string)doc).ETag;
            return new JsonObject { ["etags"] = etags };
        });
    }

    /// <summary>The happiness and energy part of the building answers (every building counts as connected to energy;
    /// happiness: Happiness.cs); <paramref name="model"/>: the map object answered as "model", as it is after them.</summary>
    private static JsonObject Connections(GameState st, JsonObject extra, JsonObject model = null)
    {
        var (happy, unhappy) = CityHappiness.Update(st);
        var result = new JsonObject
        {
            ["happiness"] = GameState.Int(st.Profile["city"]?["happiness"], 100),
            ["happiness_enabled"] = happy,
            ["happiness_disabled"] = unhappy,
            ["energy_enabled"] = new JsonArray(),
            ["energy_disabled"] = new JsonArray(),
        };
        foreach (var (key, value) in extra) result[key] = value?.DeepClone();
        if (model != null) result["model"] = st.View(model);
        return result;
    }

    /// <summary>SwitchAoeLayout of an entertainment building (POST /v1/user/player-building/{id}, the route of Orders.cs, which
    /// the food supply stations share): type = AoeLayout -> MoveMapObjectResponce (the building, the dwellings whose happiness changed).</summary>
    internal static JsonObject SwitchHappinessLayout(GameState st, JsonObject obj, int type)
    {
        obj["aoe_type"] = type;
        return Connections(st, new JsonObject { ["exit_to_main_road"] = true, ["energy"] = 1, ["happiness_connected"] = 1 }, obj);
    }

    private static void MapRoutes(WebApplication app)
    {
        // ------------------------------------------------------------ stand-in's own (tests, curl)
        Map(app, "GET", "/_state", (_, st) => st.Snapshot());
        Map(app, "POST", "/_time", (req, st) => { st.AdvanceTime(req.Int("advance")); return st.Now; });
        Map(app, "POST", "/_reset", (_, st) => { st.Reset(); return true; });

        // ------------------------------------------------------------ authorization, profile, time
        // ServerCommunicator.Authorize: reads access_token, device_id, time (sets the server time) and version
        Map(app, "POST", "/v1/auth/login", (req, st) =>
        {
            var auth = (JsonObject)st.Player("auth");
            var deviceId = req.Str("device_id");
            if (!string.IsNullOrEmpty(deviceId)) auth["device_id"] = deviceId;
            return new JsonObject
            {
                ["access_token"] = (string)auth["access_token"],
                ["device_id"] = (string)auth["device_id"],
                ["time"] = st.Now,
                ["version"] = (string)auth["version"],
            };
        });
        // LoadUserProfile -> PlayerProfile (its "city" is the IUserCity; the city's maps come by /v1/user/map)
        Map(app, "GET", "/v1/user", (_, st) => DailyBonusOfProfile(st, st.View(st.Profile)));
        // GetServerTime: a bare number, unix seconds
        Map(app, "GET", "/v1/user/0", (_, st) => st.Now);
        // RenameCity
        Map(app, "PUT", "/v1/user/city/{id}", (req, st) =>
        {
            st.Profile["city"]!["name"] = req.Str("name") ?? throw new GameError(400, "parameter 'name' is missing");
            return true;
        });

        // StepCompleted: the hard tutorial's step moves on by one; JumpStep: step = the step
        Map(app, "POST", "/v1/user/tutorial", (_, st) => st.Profile["tutorial_step"] = GameState.Int(st.Profile["tutorial_step"]) + 1);
        Map(app, "PUT", "/v1/user/tutorial/{step}", (req, st) => st.Profile["tutorial_step"] = req.Int("step"));
        // SoftTutorialCompleted: soft_tutorial[type] = 1 (done)
        Map(app, "PUT", "/v1/user/soft-tutorial/{type}", (req, st) =>
        {
            var done = st.Profile["soft_tutorial"] as JsonObject ?? new JsonObject();
            st.Profile["soft_tutorial"] = done;
            done[req.Int("type").ToString()] = 1;
            return true;
        });
        // CollectDailyBonus: gives the day's awards (game/daily-bonus.json) -> [IAwardAction]; once a day, the day after the
        // last one collected ("daily_bonus_day") while the streak lasts (48 h), else day 1 again; "_daily_bonus_time" = when
        Map(app, "PUT", "/v1/user/daily-bonus/{day}", (req, st) =>
        {
            var day = req.Int("day");
            var bonus = (st.Balance("daily-bonus").Node["days"] as JsonArray ?? new JsonArray())
                        .FirstOrDefault(d => GameState.Int(d?["day"]) == day) ?? throw new GameError(404, "no daily bonus of day " + day);
            var since = st.Now - GameState.Long(st.Profile["_daily_bonus_time"], long.MinValue / 2);
            if (since < DailyBonusDay) throw new GameError(422, "the daily bonus was collected today");
            var expected = (since < 2 * DailyBonusDay ? GameState.Int(st.Profile["daily_bonus_day"]) % 30 : 0) + 1; // the streak counts to 30 (PlayerProfile.DailyBonusDay)
            if (day != expected) throw new GameError(422, "the daily bonus to collect is day " + expected + ", not " + day);
            st.Profile["daily_bonus_day"] = day;
            st.Profile["_daily_bonus_time"] = st.Now;
            return st.GiveAwards(bonus["award-actions"]);
        });

        // ------------------------------------------------------------ city: maps, sub-sectors, taxes
        // LoadBusinessSectroMap (ICityMap) / LoadGlobalCityMap (type=0, IGlobalCityMap); food supply stations with their supply info
        Map(app, "GET", "/v1/user/map", (req, st) => SocialRoutes.MapOf(st, req));
        // UnlockSubSector: true when unlocked (pays the sub-sector's cost)
        Map(app, "PUT", "/v1/user/locked-sector/{id}", (req, st) =>
        {
            var locked = (JsonArray)st.Player("locked-sectors")["locked_sectors"];
            var id = req.Int("id");
            var sector = locked.FirstOrDefault(s => GameState.Int(s?["map_sub_sector"]?["id"]) == id);
            if (sector == null) return false;
            st.Pay(sector["map_sub_sector"]?["cost"]);
            locked.Remove(sector);
            return true;
        });
        // GetTaxesInfo -> CityTaxes ("current" = gathered so far)
        Map(app, "GET", "/v1/user/taxes", (_, st) => st.View(st.Profile["city"]!["taxes"]));
        // CollectTaxes -> {"coins": collected, "time": the new last_time_taxes}
        Map(app, "PUT", "/v1/user/taxes/{n}", (_, st) =>
        {
            var taxes = st.Profile["city"]!["taxes"]!;
            var coins = st.TaxesGathered(taxes);
            st.AddSoft(coins);
            taxes["last_time_taxes"] = st.Now;
            return new JsonObject { ["coins"] = coins, ["time"] = st.Now };
        });

        // ------------------------------------------------------------ buildings
        // BuildMapObject: x, y, building_id, business_sector_id -> the new map object's id (bare number)
        Map(app, "POST", "/v1/user/building", (req, st) =>
        {
            var model = st.BuildingModel(req.Int("building_id"), 0) ?? throw new GameError(404, "no building type " + req.Str("building_id"));
            var map = st.Map(req.Int("business_sector_id", 1));
            st.Pay(model["cost"]);
            var obj = st.NewMapObject(model, req.Int("x"), req.Int("y"));
            ((JsonArray)map["map_buildings"]).Add(obj);
            st.RoadExits((JsonArray)map["map_buildings"]);
            FieldsAndPowerRoutes.Supply(st, (JsonArray)map["map_buildings"]); // a new factory or mine is supplied where a plant's area covers it
            if (GameState.Int(obj["building_logic_type"]) == OrderRoutes.SupplyFood) OrderRoutes.SupplyInfo(st, obj); // a new station's supply
            return GameState.Int(obj["building_map_id"]);
        });
        // VerifyBuildingFinished -> BuildingBuildResponce {"model": the map object, ...}
        Map(app, "GET", "/v1/user/building/{id}", (req, st) =>
        {
            var obj = st.FindMapObject(req.Int("id"), out var buildings);
            if (obj["_build_end"] != null && GameState.Long(obj["_build_end"]) <= st.Now) st.StartConstruction(obj, 0);
            // a power plant that stands: the factories and mines of its map it supplies (its "cover_buildings")
            if (GameState.Int(obj["building_logic_type"]) == FieldsAndPowerRoutes.PowerPlant && obj["_build_end"] == null)
            {
                var (enabled, disabled) = FieldsAndPowerRoutes.Supply(st, buildings);
                return Connections(st, new JsonObject { ["energy_enabled"] = enabled, ["energy_disabled"] = disabled }, obj);
            }
            if (GameState.Int(obj["building_logic_type"]) == OrderRoutes.SupplyFood && obj["_build_end"] == null) // a station that stands
                return Connections(st, new JsonObject { ["model"] = OrderRoutes.Station(st, obj) });
            return Connections(st, new JsonObject(), obj);
        });
        // PUT /v1/user/building/{id}: action = moving (x, y) | upgrade | skip | refresh | upgrade_products (product_id)
        Map(app, "PUT", "/v1/user/building/{id}", (req, st) =>
        {
            var obj = st.FindMapObject(req.Int("id"), out var buildings);
            var level = GameState.Int(obj["building_level"]);
            var model = st.BuildingModel(GameState.Int(obj["building_id"]), level);
            switch (req.Str("action"))
            {
                case "moving": // MoveMapObject -> MoveMapObjectResponce (a food supply station as its build check gives it)
                    obj["building_position"] = new JsonObject { ["x"] = req.Int("x"), ["y"] = req.Int("y") };
                    st.RoadExits(buildings);
                    var moved = GameState.Int(obj["building_logic_type"]) == OrderRoutes.SupplyFood ? OrderRoutes.Station(st, obj) : st.View(obj);
                    return Connections(st, new JsonObject { ["exit_to_main_road"] = obj["exit_to_main_road"]?.DeepClone(), ["energy"] = 1, ["happiness_connected"] = 1, ["model"] = moved });
                case "upgrade": // UpgradeMapObject: pays the next level's cost, builds it for its max_construction_time
                    var next = st.BuildingModel(GameState.Int(obj["building_id"]), level + 1)
                               ?? throw new GameError(422, "building " + obj["building_id"] + " has no level " + (level + 1));
                    st.Pay(next["cost"]);
                    obj["building_level"] = level + 1;
                    obj.Remove("_upgrade_products");
                    obj["products_for_upgrade"] = next["products_for_upgrade"]?.DeepClone(); // the next level's (as a new building's)
                    st.StartConstruction(obj, GameState.Int(next["max_construction_time"]));
                    return st.View(obj);
                case "skip": // BuildingSkip: the construction ends now, for the premium coins of the time left (game/skip.json)
                    var left = GameState.Long(obj["_build_end"]) - st.Now;
                    if (left > 0) st.AddHard(-st.SkipPrice(left, true));
                    st.StartConstruction(obj, 0);
                    return true;
                case "refresh": // RefreshUpgradeProducts -> [IProductForUpgrade]
                    return UpgradeProducts(obj, model);
                case "upgrade_products": // PushUpgradeProduct: hands in the products one upgrade needs
                    var productId = req.Int("product_id");
                    var wanted = UpgradeProducts(obj, model).FirstOrDefault(p => GameState.Int(p?["id"]) == productId)
                                 ?? throw new GameError(422, "building " + obj["building_id"] + " does not want product " + productId);
                    if (wanted["done"]?.GetValue<bool>() != true)
                    {
                        st.AddProduct(productId, -GameState.Int(wanted["count"]));
                        var done = obj["_upgrade_products"] as JsonArray ?? new JsonArray();
                        done.Add(productId);
                        obj["_upgrade_products"] = done;
                        // the last product the upgrade asks for: the building goes up a level (products instead of coins)
                        var nextLevel = st.BuildingModel(GameState.Int(obj["building_id"]), level + 1);
                        if (nextLevel != null && UpgradeProducts(obj, model).All(p => p?["done"]?.GetValue<bool>() == true))
                        {
                            obj["building_level"] = level + 1;
                            obj.Remove("_upgrade_products");
                            obj["products_for_upgrade"] = nextLevel["products_for_upgrade"]?.DeepClone();
                            st.StartConstruction(obj, GameState.Int(nextLevel["max_construction_time"]));
                        }
                    }
                    return true;
                default:
                    throw new GameError(400, "unknown action '" + req.Str("action") + "'");
            }
        });
        // RepairBuilding: id (map id) of a locked building ("lock") -> true; the building is unlocked for the products of its
        // "unlock_products" list that the client asks of the player's sectors (RepairBuildingPanel.Init: farm and heavy industry
        // "products_both", farm only "products_farm", heavy industry only "products_heavy")
        Map(app, "POST", "/v1/user/building-repair", (req, st) =>
        {
            var obj = st.FindMapObject(req.Int("id"));
            if (obj["lock"]?.GetValue<bool>() != true) throw new GameError(422, "map object " + req.Str("id") + " is not locked");
            var sectors = (st.Profile["available_section_types"] as JsonArray ?? new JsonArray()).Select(s => GameState.Int(s)).ToList();
            var list = sectors.Contains(5) ? (sectors.Contains(3) ? "products_both" : "products_farm") : sectors.Contains(3) ? "products_heavy" : "";
            foreach (var item in obj["unlock_products"]?[list] as JsonArray ?? new JsonArray()) st.AddProduct(GameState.Int(item?["product_id"]), -GameState.Int(item?["count"]));
            obj["lock"] = false;
            return true;
        });
        // BuildMapObjects (roads): coordinates = [{"x","y"}...], building_id, business_sector_id -> CreateRoadResponse
        Map(app, "POST", "/v1/user/road", (req, st) =>
        {
            var model = st.BuildingModel(req.Int("building_id"), 0) ?? throw new GameError(404, "no building type " + req.Str("building_id"));
            var buildings = (JsonArray)st.Map(req.Int("business_sector_id", 1))["map_buildings"];
            var roads = new JsonArray();
            foreach (var point in req.Json("coordinates") as JsonArray ?? new JsonArray())
            {
                st.Pay(model["cost"]);
                var road = st.NewMapObject(model, GameState.Int(point?["x"]), GameState.Int(point?["y"]));
                buildings.Add(road);
                roads.Add(GameState.Int(road["building_map_id"]));
            }
            var (exit, notExit) = st.RoadExits(buildings);
            return Connections(st, new JsonObject
            {
                ["roads"] = roads,
                ["buildings"] = new JsonObject { ["exit_main_road"] = exit, ["not_exit_main_road"] = notExit },
            });
        });
        // DeleteRoad: ids = [map ids] -> DeleteRoadResponse
        Map(app, "GET", "/v1/user/road/extra/{n}", (req, st) =>
        {
            JsonArray owner = null;
            foreach (var id in req.Json("ids") as JsonArray ?? new JsonArray())
            {
                var road = st.FindMapObject(GameState.Int(id), out owner);
                if (GameState.Int(road["building_logic_type"]) != GameState.Road) throw new GameError(422, "map object " + id + " is not a road");
                owner.Remove(road);
            }
            var (exit, notExit) = st.RoadExits(owner ?? new JsonArray());
            return new JsonObject
            {
                ["exit_main_road"] = exit, ["not_exit_main_road"] = notExit,
                ["happiness"] = GameState.Int(st.Profile["city"]?["happiness"], 100), ["happiness_disabled"] = new JsonArray(),
            };
        });

        // ------------------------------------------------------------ factories
        // StartProduceGood: building_id (map id), slot_id, product_id -> {"id": packet, "time_left"}
        Map(app, "POST", "/v1/factory/production", (req, st) =>
        {
            var factory = st.FindMapObject(req.Int("building_id"));
            var model = st.BuildingModel(GameState.Int(factory["building_id"]), GameState.Int(factory["building_level"]));
            var productId = req.Int("product_id");
            var rule = (model?["rules"]?["available_producing_goods"] as JsonArray ?? new JsonArray())
                       .FirstOrDefault(r => GameState.Int(r?["out_coming_good"]) == productId)
                       ?? throw new GameError(422, "factory " + factory["building_id"] + " does not produce product " + productId);
            var slots = factory["produce_slot"] as JsonArray ?? new JsonArray();
            factory["produce_slot"] = slots;
            var slotId = req.Int("slot_id");
            if (slots.Any(s => GameState.Int(s?["slot_id"]) == slotId)) throw new GameError(422, "slot " + slotId + " is busy");
            foreach (var (product, count) in rule["incoming_goods"] as JsonObject ?? new JsonObject())
                st.AddProduct(int.Parse(product), -GameState.Int(count));
            var packet = st.Maps.SelectMany(m => m.Buildings).SelectMany(b => b["produce_slot"] as JsonArray ?? new JsonArray())
                             .Select(s => GameState.Int(s?["id"])).DefaultIfEmpty(0).Max() + 1;
            // a factory's slots run one after another (the client's queue): a new one ends its time after the last one's end;
            // until the hard tutorial has ended (tutorial_step 1000), a production lasts 5 s, as the client times it
            // (ProducingItemData.ProducingTime)
            var start = GameState.Int(factory["building_logic_type"]) != GameState.Factory ? st.Now
                : slots.Select(s => GameState.Long(s?["_end"])).Append(st.Now).Max();
            var seconds = start - st.Now + (st.InHardTutorial ? 5 : GameState.Int(rule["producing_time"]));
            slots.Add(new JsonObject
            {
                ["id"] = packet, ["slot_id"] = slotId, ["producing_item"] = rule.DeepClone(), ["boost_crystal"] = 0,
                ["_end"] = st.Now + seconds,
            });
            return new JsonObject { ["id"] = packet, ["time_left"] = seconds };
        });
        // VerifyProduceGood: id = packet -> {"time_left"}
        Map(app, "GET", "/v1/factory/production", (req, st) =>
            new JsonObject { ["time_left"] = GameState.Long(st.View(FindPacket(st, req.Int("id"), out _))["time_left"]) });
        // ShipProductFromFactory: the product goes to the warehouse -> {"nano_gems"}; 609 = no such packet (already shipped)
        Map(app, "PUT", "/v1/factory/warehouse/{id}", (req, st) =>
        {
            var packet = FindPacket(st, req.Int("id"), out var slots);
            if (GameState.Long(packet["_end"]) > st.Now) throw new GameError(422, "packet " + req.Str("id") + " is not produced yet");
            var item = packet["producing_item"]!;
            st.AddProduct(GameState.Int(item["out_coming_good"]), Math.Max(1, GameState.Int(item["amount"])));
            st.AddProductExperience(GameState.Int(item["out_coming_good"]), GameState.Int(item["amount"]));
            slots.Remove(packet);
            return new JsonObject { ["nano_gems"] = 0 };
        });
        // SkipFactoryProduction: id = map id, slot = slot id; the packet is ready now for premium coins (game/skip by the time left)
        Map(app, "GET", "/v1/factory/production-skip/extra/{id}", (req, st) =>
        {
            var slots = st.FindMapObject(req.Int("id"))["produce_slot"] as JsonArray ?? new JsonArray();
            var packet = slots.FirstOrDefault(s => GameState.Int(s?["slot_id"]) == req.Int("slot"))
                         ?? throw new GameError(404, "no production in slot " + req.Str("slot"), 609);
            var left = GameState.Long(packet["_end"]) - st.Now;
            if (left <= 0) return false;
            st.AddHard(-st.SkipPrice(left, true));
            packet["_end"] = st.Now;
            // a factory's later slots move earlier by the time skipped (the client's queue; a blue crystal's slot runs apart)
            if (GameState.Int(st.FindMapObject(req.Int("id"))["building_logic_type"]) == GameState.Factory)
                foreach (var later in slots.Where(s => GameState.Long(s?["_end"]) > st.Now && GameState.Int(s?["boost_crystal"]) != 3))
                    later["_end"] = GameState.Long(later["_end"]) - left;
            return true;
        });

        // UnlockFactorySlot (factory or mine): one more production slot for premium coins (a mine's slot_hard_cost, a
        // factory's slot_hard_cost x the slots it has, as the clients price them; a mine's is free until the hard tutorial
        // has ended, as its ProduceSlot.UnlockPremiumPrice) -> the count of slots (bare number); 611 = no slot left to open
        Map(app, "PUT", "/v1/user/product/{id}", (req, st) =>
        {
            var building = st.FindMapObject(req.Int("id"));
            var model = st.BuildingModel(GameState.Int(building["building_id"]), GameState.Int(building["building_level"]));
            var slots = GameState.Int(building["slots_avaible"], 1);
            if (slots >= GameState.Int(model?["slots_count"], 1)) throw new GameError(422, "no production slot left to open", 611);
            var price = GameState.Int(model?["rules"]?["slot_hard_cost"]);
            st.AddHard(-(GameState.Int(building["building_logic_type"]) == GameState.Factory ? price * slots
                : st.InHardTutorial ? 0 : price));
            building["slots_avaible"] = slots + 1;
            return slots + 1;
        });
        // BoostSlotWithCrystal: building_id (map id), slot_id, cristal_type (ECrystallColor) -> SlotPack {"slots": the
        // boosted packets}; the crystal leaves the player. The stand-in's rule: red halves the slot's time left, blue the
        // time left of every producing slot, green doubles the slot's amount.
        Map(app, "POST", "/v1/factory/boost-crystal", (req, st) =>
        {
            var slots = st.FindMapObject(req.Int("building_id"))["produce_slot"] as JsonArray ?? new JsonArray();
            var packet = slots.FirstOrDefault(s => GameState.Int(s?["slot_id"]) == req.Int("slot_id"))
                         ?? throw new GameError(404, "no production in slot " + req.Str("slot_id"), 609);
            var color = req.Int("cristal_type");
            st.AddCrystals(color, -1);
            var boosted = color == 3 ? slots.Where(s => GameState.Long(s?["_end"]) > st.Now).ToList() : new List<JsonNode> { packet };
            foreach (var slot in boosted)
            {
                slot["boost_crystal"] = color;
                if (color == 2) slot["producing_item"]!["amount"] = 2 * Math.Max(1, GameState.Int(slot["producing_item"]?["amount"]));
                else slot["_end"] = st.Now + Math.Max(0, GameState.Long(slot["_end"]) - st.Now) / 2;
            }
            return new JsonObject { ["slots"] = new JsonArray(boosted.Select(st.View).ToArray()) };
        });

        // ------------------------------------------------------------ laboratory
        // StartCrystalResearch: building_id -> {"laboratory": the laboratory}; a research takes the rules' generation_time
        Map(app, "POST", "/v1/factory/laboratory", (req, st) =>
        {
            var lab = st.FindMapObject(req.Int("building_id"));
            if (lab["_cycle_end"] != null) throw new GameError(422, "the laboratory is researching already");
            var model = st.BuildingModel(GameState.Int(lab["building_id"]), GameState.Int(lab["building_level"]));
            lab["_cycle_end"] = st.Now + GameState.Long(model?["rules"]?["generation_time"]);
            return new JsonObject { ["laboratory"] = st.View(lab) };
        });
        // CollectCrystalsInLab: the researched crystal (its colour drawn by the rules' chance_red/green/blue) goes to the
        // player -> {"crystals": {"type", "count": the player's crystals of that colour now}, "nano_gems"}
        Map(app, "PUT", "/v1/factory/laboratory/{id}", (req, st) =>
        {
            var lab = st.FindMapObject(req.Int("id"));
            if (lab["_cycle_end"] == null) throw new GameError(422, "the laboratory researches nothing");
            if (GameState.Long(lab["_cycle_end"]) > st.Now) throw new GameError(422, "the research is not finished");
            var rules = st.BuildingModel(GameState.Int(lab["building_id"]), GameState.Int(lab["building_level"]))?["rules"];
            var chances = new[] { "chance_red", "chance_green", "chance_blue" }
                .Select(c => double.TryParse((string)rules?[c], System.Globalization.NumberStyles.Float,
                    System.Globalization.CultureInfo.InvariantCulture, out var chance) ? chance : 0).ToArray();
            var draw = Random.Shared.NextDouble() * chances.Sum();
            var color = 1;
            while (color < 3 && (draw -= chances[color - 1]) >= 0) color++;
            lab.Remove("_cycle_end");
            lab["time_left_finishing_cycle"] = -1;
            return new JsonObject
            {
                ["crystals"] = new JsonObject { ["type"] = color, ["count"] = st.AddCrystals(color, 1) }, ["nano_gems"] = 0,
            };
        });

        // ------------------------------------------------------------ quests and achievements
        // StartQuest: quest_id -> the quest is in progress
        Map(app, "POST", "/v1/quest/player-quest", (req, st) => SetQuestState(st, req.Int("quest_id"), GameState.QuestInProgress));
        // VerifyQuestUnlocked
        Map(app, "GET", "/v1/quest/player-quest/{id}", (req, st) => st.View(FindQuest(st, req.Int("id"), false)) ?? (JsonNode)false);
        // VerifyQuestFinished -> the quest is achieved
        Map(app, "PUT", "/v1/quest/player-quest/{id}", (req, st) => SetQuestState(st, req.Int("id"), GameState.QuestAchieved));
        // CollectQuest / TakeAchievementAward (type=achieve): gives the awards -> [IAwardAction]
        Map(app, "PUT", "/v1/quest/player-award/{id}", (req, st) =>
        {
            var id = req.Int("id");
            if (req.Str("type") == "achieve")
            {
                var achievement = (st.Balance("achieve").Node as JsonArray ?? new JsonArray())
                                  .FirstOrDefault(a => GameState.Int(a?["id"]) == id) ?? throw new GameError(404, "no achievement " + id);
                var completed = st.Player("achievements")["completed"] as JsonArray ?? new JsonArray();
                st.Player("achievements")["completed"] = completed;
                var mine = completed.FirstOrDefault(a => GameState.Int(a?["achieve_id"]) == id);
                if (mine != null && GameState.Int(mine["status"]) == 1) throw new GameError(422, "the award of achievement " + id + " was taken");
                if (mine == null) completed.Add(mine = new JsonObject { ["achieve_id"] = id });
                mine["status"] = 1;
                return st.GiveAwards(achievement["award_actions"]);
            }
            var quest = (st.Balance("quest").Node as JsonArray ?? new JsonArray())
                        .FirstOrDefault(q => GameState.Int(q?["quest_id"]) == id) ?? throw new GameError(404, "no quest " + id);
            var state = FindQuest(st, id, true);
            if (GameState.Int(state["status"]) == GameState.QuestCompleted) throw new GameError(422, "quest " + id + " was collected");
            if (GameState.Int(state["status"]) != GameState.QuestAchieved) throw new GameError(422, "quest " + id + " is not achieved yet");
            state["status"] = GameState.QuestCompleted;
            return st.GiveAwards(quest["award_actions"]);
        });

        // ------------------------------------------------------------ trade
        // CheckSelledProducts (AuctionData's timer after the start): how many of the player's lots were sold (status 5), a bare number
        Map(app, "GET", "/v1/trade/player-market/{n}", (_, st) =>
            (st.Player("trade-lots") as JsonArray ?? new JsonArray()).Count(lot => GameState.Int(lot?["status"]) == 5));
        // LoadShopLots: type = ProductsFilterType (a product category id) -> ShopLots {"levels": {filter: player level
        // that opens it}, "min-level-market", "shops": the lots of other cities on sale whose product is of that category}
        Map(app, "GET", "/v1/trade/player-shop", (req, st) =>
        {
            var type = req.Int("type", 1);
            var categories = (st.Balance("product").Node["products"] as JsonArray ?? new JsonArray())
                .ToDictionary(p => GameState.Int(p?["id"]), p => (p?["product_categories"] as JsonArray ?? new JsonArray()).Select(c => GameState.Int(c)).ToList());
            var shop = (JsonObject)st.Player("shop-lots");
            var lots = new JsonArray();
            foreach (var lot in shop["shops"] as JsonArray ?? new JsonArray())
                if (GameState.Int(lot?["status"]) == 1 && categories.TryGetValue(GameState.Int(lot?["product_id"]), out var of) && of.Contains(type))
                    lots.Add(st.View(lot));
            return new JsonObject
            {
                ["levels"] = shop["levels"]?.DeepClone(),
                ["min-level-market"] = GameState.Int(st.Balance("trade-config").Node["min.level"]),
                ["shops"] = lots,
            };
        });
        // BuyoutLot: the lot's price leaves, its product arrives; "false" when the lot is no longer on sale
        Map(app, "PUT", "/v1/trade/player-shop/{id}", (req, st) =>
        {
            var id = req.Int("id");
            var shops = st.Player("shop-lots")["shops"] as JsonArray ?? new JsonArray();
            var lot = shops.FirstOrDefault(l => GameState.Int(l?["id"]) == id && GameState.Int(l?["status"]) == 1);
            if (lot == null) return false;
            st.AddSoft(-GameState.Int(lot["total_price"]));
            st.AddProduct(GameState.Int(lot["product_id"]), GameState.Int(lot["count"]));
            shops.Remove(lot);
            return true;
        });
        // CreateLot: city_name, product_id, count, total_price, slot_number -> the new lot (the product leaves the warehouse)
        Map(app, "POST", "/v1/trade/player-market", (req, st) =>
        {
            var lots = (JsonArray)st.Player("trade-lots");
            var slot = req.Int("slot_number");
            if (slot < 1 || slot > GameState.Int(st.Profile["max_trade_slots"])) throw new GameError(422, "no trade slot " + slot);
            if (lots.Any(l => GameState.Int(l?["slot_number"]) == slot)) throw new GameError(422, "trade slot " + slot + " is busy");
            st.AddProduct(req.Int("product_id"), -req.Int("count"));
            var all = lots.Concat(st.Player("shop-lots")["shops"] as JsonArray ?? new JsonArray());
            var lot = new JsonObject
            {
                ["id"] = all.Select(l => GameState.Int(l?["id"])).DefaultIfEmpty(0).Max() + 1,
                ["product_id"] = req.Int("product_id"), ["count"] = req.Int("count"), ["total_price"] = req.Int("total_price"),
                ["city_name"] = req.Str("city_name"), ["slot_number"] = slot, ["status"] = 1,
            };
            lots.Add(lot);
            return lot.DeepClone();
        });
        // CollectLotCoins: a sold lot (status 5) gives its price and leaves its slot -> the lot
        Map(app, "GET", "/v1/trade/player-market/extra/{id}", (req, st) =>
        {
            var lots = (JsonArray)st.Player("trade-lots");
            var lot = lots.FirstOrDefault(l => GameState.Int(l?["id"]) == req.Int("id")) ?? throw new GameError(404, "no lot " + req.Str("id"));
            if (GameState.Int(lot["status"]) != 5) throw new GameError(422, "lot " + req.Str("id") + " is not sold");
            st.AddSoft(GameState.Int(lot["total_price"]));
            lots.Remove(lot);
            lot["status"] = 0;
            return lot;
        });
        // CloseLot (price.delete.lot premium coins; type=1: after an ad, free): a lot on sale leaves its slot with its
        // product (AuctionData.CloseLot gives none back); "false" when it is no longer on sale (sold meanwhile)
        Map(app, "GET", "/v1/trade/player-shop/extra/{id}", (req, st) =>
        {
            var lots = (JsonArray)st.Player("trade-lots");
            var lot = lots.FirstOrDefault(l => GameState.Int(l?["id"]) == req.Int("id"));
            if (lot == null || GameState.Int(lot["status"]) != 1) return false;
            if (req.Str("type") != "1") st.AddHard(-GameState.Int(st.Balance("trade-config").Node["price.delete.lot"]));
            lots.Remove(lot);
            return true;
        });
        // AddNewTradeSlot: slotNumber = the new count of slots; pays price.slot.start + difference_progression per slot
        // above slots.default -> {"spend_premium_coins", "current_premium_coins", "max_trade_slots"}
        Map(app, "PUT", "/v1/trade/player-market/{n}", (req, st) =>
        {
            var config = st.Balance("trade-config").Node;
            var slots = GameState.Int(st.Profile["max_trade_slots"]);
            if (req.Int("n") != slots + 1) throw new GameError(422, "the next trade slot is " + (slots + 1));
            var price = GameState.Int(config["price.slot.start"]) + GameState.Int(config["price.slot.difference_progression"]) * (slots - GameState.Int(config["slots.default"]));
            st.AddHard(-price);
            st.Profile["max_trade_slots"] = slots + 1;
            return new JsonObject
            {
                ["spend_premium_coins"] = price, ["current_premium_coins"] = GameState.Int(st.Profile["premium_coins"]), ["max_trade_slots"] = slots + 1,
            };
        });

        // PurchaseProducts: products = {"id": count, ...}; each paid in premium coins at its "hard_price" (game/product)
        Map(app, "POST", "/v1/purchase/product", (req, st) =>
        {
            foreach (var (id, count) in JsonNode.Parse(req.Str("products"))!.AsObject())
            {
                var product = (st.Balance("product").Node["products"] as JsonArray ?? new JsonArray())
                              .FirstOrDefault(p => GameState.Int(p?["id"]) == int.Parse(id)) ?? throw new GameError(404, "no product " + id);
                st.AddHard(-GameState.Int(product["hard_price"]) * GameState.Int(count));
                st.AddProduct(int.Parse(id), GameState.Int(count));
            }
            return true;
        });

        // ------------------------------------------------------------ bank
        // PurchaseSoftCurrencyBundle: the coin package (game/coin-package) is paid in premium coins and gives its coins
        Map(app, "PUT", "/v1/user/coin-package/{id}", (req, st) =>
        {
            var bundle = (st.Balance("coin-package").Node as JsonArray ?? new JsonArray())
                         .FirstOrDefault(b => GameState.Int(b?["id"]) == req.Int("id")) ?? throw new GameError(404, "no coin package " + req.Str("id"));
            st.AddHard(-GameState.Int(bundle["cost_hard"]));
            st.AddSoft(GameState.Int(bundle["coins"]));
            return true;
        });

        // ------------------------------------------------------------ casino
        // SpinCasinoRoulette -> the won award's type (bare number; the client finds the award and the wheel's item by it); free once a day, else "cost" premium coins
        Map(app, "PUT", "/v1/user/casino/{n}", (_, st) =>
        {
            var casino = st.Player("casino");
            var awards = casino["awards"] as JsonArray ?? new JsonArray();
            if (awards.Count == 0) throw new GameError(422, "the casino has no awards");
            if (st.Now - GameState.Long(st.Profile["casino_last"]) >= 86400) st.Profile["casino_last"] = st.Now;
            else st.AddHard(-GameState.Int(casino["cost"]));
            var spins = GameState.Int(casino["_spins"]);
            casino["_spins"] = spins + 1;
            casino["_won"] = spins % awards.Count;
            var type = GameState.Int(awards[spins % awards.Count]["type"]);
            st.Profile["casino_award"] = type;
            return type;
        });
        // ClaimCasinoReward: gives the award won by the last spin
        Map(app, "POST", "/v1/user/casino", (_, st) =>
        {
            var casino = st.Player("casino");
            if (casino["_won"] == null) throw new GameError(422, "nothing won to claim");
            var award = ((JsonArray)casino["awards"])[GameState.Int(casino["_won"])]!;
            casino.AsObject().Remove("_won");
            st.Profile["casino_award"] = -1;
            var count = GameState.Int(award["count"]);
            switch (GameState.Int(award["type"])) // CasinoAwardType
            {
                case 0: st.AddSoft(count); break;
                case 1: st.AddHard(count); break;
                case 2: st.AddGems(count); break;
                default: if (GameState.Int(award["product_id"], -1) > 0) st.AddProduct(GameState.Int(award["product_id"]), count); break;
            }
            return true;
        });

        // ------------------------------------------------------------ restaurant (the burger game)
        // GetRestaurantGame: the opponent matched for the mode of that level, the burgers, the opponent's times -> RestaurantGame
        Map(app, "GET", "/v1/challenge/restaurant/{level}", (req, st) =>
        {
            var restaurant = st.Player("restaurant");
            RestaurantMode(st, req.Int("level"));
            restaurant["_game"] = new JsonObject { ["level"] = req.Int("level"), ["started"] = false };
            return new JsonObject
            {
                ["profiles"] = restaurant["opponent"]?.DeepClone(), ["burgers"] = restaurant["burgers"]?.DeepClone(), ["ai"] = restaurant["ai"]?.DeepClone(),
            };
        });
        // StartRestaurantGame: the game matched starts: its bet is paid, a game's energy is spent
        Map(app, "PUT", "/v1/challenge/restaurant/{level}", (req, st) =>
        {
            var game = st.Player("restaurant")["_game"];
            if (game == null || GameState.Int(game["level"]) != req.Int("level") || (bool)game["started"]) throw new GameError(422, "no game matched of level " + req.Str("level"));
            var energy = GameState.Int(st.Profile["burger_energy"]);
            if (energy <= 0) throw new GameError(422, "no energy for a burger game");
            st.AddSoft(-GameState.Int(RestaurantMode(st, req.Int("level"))["bet"]));
            st.Profile["burger_energy"] = energy - 1;
            game["started"] = true;
            return true;
        });
        // FinishRestaurantGame: events = [{id_i, id_b, time}] the ingredients the player placed, game-type = the level.
        // The player's burgers are made of the ingredients placed in their order; the opponent's are those its times finish
        // within the game's time (the last burger never counts, as the client's AI). A draw is the player's (as the client
        // counts it); a win pays the reward -> true when won
        Map(app, "POST", "/v1/challenge/restaurant", (req, st) =>
        {
            var restaurant = st.Player("restaurant");
            var game = restaurant["_game"];
            if (game == null || !(bool)game["started"] || GameState.Int(game["level"]) != req.Int("game-type")) throw new GameError(422, "no burger game started");
            var config = st.Balance("restaurant").Node;
            var burgers = ((JsonArray)restaurant["burgers"]).Select(b => ((JsonArray)b["i"]).Select(i => GameState.Int(i)).ToList()).ToList();
            var ids = ((JsonArray)restaurant["burgers"]).Select(b => GameState.Int(b["id"])).ToList();
            double Score(List<int> burger) => GameState.Int(config["ingredient_value"]) * (burger.Count + 1)
                                              * (double)config["burger_size_multiplier"][(burger.Count + 1).ToString()];
            var ready = new int[burgers.Count];
            double player = 0, opponent = 0, time = 0;
            foreach (var e in req.Json("events") as JsonArray ?? new JsonArray())
            {
                var b = ids.IndexOf(GameState.Int(e["id_b"]));
                if (b < 0 || ready[b] == burgers[b].Count || burgers[b][ready[b]] != GameState.Int(e["id_i"])) continue;
                if (++ready[b] == burgers[b].Count) player += Score(burgers[b]);
            }
            for (var b = 0; b < burgers.Count - 1; b++)
            {
                time += (double)restaurant["ai"][(burgers[b].Count + 1).ToString()];
                if (time <= GameState.Int(config["game_time"])) opponent += Score(burgers[b]);
            }
            var win = (int)player >= (int)opponent;
            if (win) st.AddSoft(GameState.Int(RestaurantMode(st, GameState.Int(game["level"]))["reward"]));
            restaurant[win ? "wins" : "losses"] = GameState.Int(restaurant[win ? "wins" : "losses"]) + 1;
            restaurant["last"] = new JsonObject { ["score"] = (int)player, ["opponent_score"] = (int)opponent, ["win"] = win };
            restaurant.AsObject().Remove("_game");
            return win;
        });
    }

    private static JsonArray UpgradeProducts(JsonObject obj, JsonObject model)
    {
        var done = (obj["_upgrade_products"] as JsonArray ?? new JsonArray()).Select(p => GameState.Int(p)).ToHashSet();
        var result = new JsonArray();
        foreach (var product in model?["products_for_upgrade"] as JsonArray ?? new JsonArray())
        {
            var copy = product!.DeepClone();
            copy["done"] = done.Contains(GameState.Int(product["id"]));
            result.Add(copy);
        }
        return result;
    }

    /// <summary>The restaurant's mode of <paramref name="level"/> (game/restaurant "types").</summary>
    private static JsonNode RestaurantMode(GameState st, int level) =>
        (st.Balance("restaurant").Node["types"] as JsonArray ?? new JsonArray()).FirstOrDefault(m => GameState.Int(m?["level"]) == level)
        ?? throw new GameError(404, "no restaurant mode of level " + level);

    private const long DailyBonusDay = 86400;

    /// <summary>The daily bonus of the profile as PlayerProfile reads it: "daily_bonus_collected_at" the seconds since the
    /// last collection (0 = none), "daily_bonus_day" the last day collected (0 = none, which PlayerProfile.Init reads as never
    /// collected; 0 once the streak is lost after 48 h).</summary>
    private static JsonNode DailyBonusOfProfile(GameState st, JsonNode profile)
    {
        if (st.Profile["_daily_bonus_time"] == null) return profile;
        var since = Math.Max(1, st.Now - GameState.Long(st.Profile["_daily_bonus_time"]));
        var day = GameState.Int(st.Profile["daily_bonus_day"]);
        profile["daily_bonus_day"] = since < 2 * DailyBonusDay ? day : 0;
        profile["daily_bonus_collected_at"] = since < 2 * DailyBonusDay ? since : 0;
        return profile;
    }

    private static JsonObject FindPacket(GameState st, int packetId, out JsonArray slots)
    {
        foreach (var building in st.Maps.SelectMany(m => m.Buildings))
            if (building["produce_slot"] is JsonArray list)
                foreach (var slot in list)
                    if (GameState.Int(slot?["id"]) == packetId)
                    {
                        slots = list;
                        return (JsonObject)slot;
                    }
        throw new GameError(404, "no production packet " + packetId, 609);
    }

    /// <summary>The player's quest (player/quests "available"); with <paramref name="add"/>, added when the balance has it.</summary>
    private static JsonObject FindQuest(GameState st, int questId, bool add)
    {
        var available = st.Player("quests")["available"] as JsonArray ?? new JsonArray();
        st.Player("quests")["available"] = available;
        var quest = available.FirstOrDefault(q => GameState.Int(q?["quest_id"]) == questId) as JsonObject;
        if (quest != null || !add) return quest;
        if (!(st.Balance("quest").Node as JsonArray ?? new JsonArray()).Any(q => GameState.Int(q?["quest_id"]) == questId))
            throw new GameError(404, "no quest " + questId);
        available.Add(quest = new JsonObject { ["quest_id"] = questId, ["status"] = GameState.QuestInProgress });
        return quest;
    }

    private static JsonNode SetQuestState(GameState st, int questId, int status)
    {
        var quest = FindQuest(st, questId, true);
        quest["status"] = status;
        return st.View(quest);
    }
}

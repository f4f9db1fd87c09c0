// Stand-in for the AllaVex game server (a game's server is not rebuilt): the data it serves. The game balance is
// data/game/<name>.json, served as it is; the player's state is data/player/<name>.json, loaded into memory at start
// (and by Reset), changed by the writing routes and read back by the reading ones. Also the server clock (which a
// test may move on) and the helpers the routes share: coins and products, map objects, awards, the view of a map
// object as the client reads it (times left instead of the end times the stand-in keeps in "_"-fields).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace AllaVex.GameServer;

/// <summary>A request the game server refuses: HTTP <see cref="Status"/>, and <see cref="Code"/> as the client's
/// IErrorData.ErrorType (sent as "code" in the error body when it differs from the HTTP status).</summary>
public sealed class GameError : Exception
{
    public int Status { get; }
    public int Code { get; }

    public GameError(int status, string message, int code = 0) : base(message)
    {
        Status = status;
        Code = code == 0 ? status : code;
    }
}

/// <summary>A balance document as served: compact JSON text and its ETag.</summary>
public sealed class BalanceDoc
{
    public string Name { get; init; }
    public string Json { get; init; }
    public string ETag { get; init; }
    public JsonNode Node { get; init; }
}

public sealed class GameState
{
    public static readonly JsonDocumentOptions ReadOptions = new()
        { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

    /// <summary>How the stand-in writes JSON: quotes as \", no HTML escaping.</summary>
    public static readonly JsonSerializerOptions WriteOptions = new()
        { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    // the enum values the client uses (MapObjectintTypes, AwardActionTypes, UserQuestStates, PriceType)
    public const int Road = 4, Factory = 2;
    public const int QuestInProgress = 3, QuestAchieved = 4, QuestCompleted = 5;

    private readonly Dictionary<string, BalanceDoc> _balance = new(StringComparer.OrdinalIgnoreCase);
    private Dictionary<string, JsonNode> _player = new(StringComparer.OrdinalIgnoreCase);

    public string DataDir { get; }

    /// <summary>Seconds added to the real clock (see <see cref="AdvanceTime"/>).</summary>
    public long ClockOffset { get; set; }

    /// <summary>The server time, unix seconds.</summary>
    public long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset;

    public GameState(string dataDir)
    {
        DataDir = dataDir;
        foreach (var file in Directory.GetFiles(Path.Combine(dataDir, "game"), "*.json"))
        {
            var node = ParseFile(file);
            var json = node.ToJsonString(WriteOptions);
            _balance[Path.GetFileNameWithoutExtension(file)] = new BalanceDoc
            {
                Name = Path.GetFileNameWithoutExtension(file),
                Json = json,
                Node = node,
                ETag = "\"" + Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(json))).ToLowerInvariant() + "\"",
            };
        }
        Reset();
    }

    public static JsonNode ParseFile(string path) => JsonNode.Parse(File.ReadAllText(path), null, ReadOptions);

    /// <summary>Loads the player's state from data/player/ again, forgetting every change; the clock goes back to real time.</summary>
    public void Reset()
    {
        lock (this)
        {
            var player = new Dictionary<string, JsonNode>(StringComparer.OrdinalIgnoreCase);
            foreach (var file in Directory.GetFiles(Path.Combine(DataDir, "player"), "*.json"))
                player[Path.GetFileNameWithoutExtension(file)] = ParseFile(file);
            _player = player;
            ClockOffset = 0;
            var taxes = Profile["city"]?["taxes"];
            if (taxes != null && Int(taxes["last_time_taxes"]) == 0) taxes["last_time_taxes"] = Now;
        }
    }

    /// <summary>Moves the server clock on (constructions, production and taxes go by it).</summary>
    public void AdvanceTime(long seconds)
    {
        lock (this) ClockOffset += seconds;
    }

    public BalanceDoc Balance(string name) =>
        _balance.TryGetValue(name, out var doc) ? doc : throw new GameError(500, "no balance data game/" + name + ".json");

    public IEnumerable<BalanceDoc> BalanceDocs => _balance.Values;

    /// <summary>The live player document data/player/<paramref name="name"/>.json (change it in place).</summary>
    public JsonNode Player(string name) =>
        _player.TryGetValue(name, out var doc) ? doc : throw new GameError(500, "no player data player/" + name + ".json");

    /// <summary>All the player's documents, as the client would read them (for tests and GET /_state).</summary>
    public JsonObject Snapshot()
    {
        lock (this)
        {
            var result = new JsonObject();
            foreach (var pair in _player) result[pair.Key] = View(pair.Value);
            return result;
        }
    }

    public JsonObject Profile => (JsonObject)Player("profile");

    /// <summary>The player's hard tutorial has not ended yet (tutorial_step 1000): the client times constructions and
    /// productions at 5 s and prices skips and a mine's new slot at nothing.</summary>
    public bool InHardTutorial => Int(Profile["tutorial_step"]) < 1000;

    // ---------------------------------------------------------------- numbers in JSON

    public static int Int(JsonNode node, int fallback = 0) => (int)Long(node, fallback);

    public static long Long(JsonNode node, long fallback = 0)
    {
        if (node is not JsonValue value) return fallback;
        // a parsed number converts to any of these, a number set in memory only to its own type
        if (value.TryGetValue(out int i)) return i;
        if (value.TryGetValue(out long l)) return l;
        if (value.TryGetValue(out double d)) return (long)d;
        if (value.TryGetValue(out float f)) return (long)f;
        if (value.TryGetValue(out decimal m)) return (long)m;
        if (value.TryGetValue(out string s) && double.TryParse(s, System.Globalization.NumberStyles.Float,
                System.Globalization.CultureInfo.InvariantCulture, out var parsed)) return (long)parsed;
        return fallback;
    }

    // ---------------------------------------------------------------- coins and products

    private void Add(string field, long amount, string what)
    {
        var now = Long(Profile[field]);
        if (now + amount < 0) throw new GameError(422, "not enough " + what + ": " + now + " < " + -amount);
        Profile[field] = now + amount;
    }

    public void AddSoft(long amount) => Add("nano_coins", amount, "coins");
    public void AddHard(long amount) => Add("premium_coins", amount, "premium coins");
    public void AddGems(long amount) => Add("nano_gems", amount, "nano gems");
    /// <summary>Adds experience; reaching the experience of the player's level (game/level.json "levels"[level]) levels
    /// the player up, the rest carrying over, and gives the awards of the level reached (as the client's
    /// MObjectLevelData counts: at the last level the experience stops at its limit).</summary>
    public void AddExperience(long amount)
    {
        var levels = Balance("level").Node["levels"] as JsonArray ?? new JsonArray();
        var level = Int(Profile["level"]);
        var experience = Long(Profile["experience"]) + amount;
        var reached = new List<JsonNode>();
        while (level < levels.Count && experience >= Long(levels[level]?["experience"]))
        {
            var limit = Long(levels[level]?["experience"]);
            if (level >= levels.Count - 1)
            {
                experience = limit;
                break;
            }
            experience -= limit;
            level++;
            reached.Add(levels[level]?["awards"]);
        }
        Profile["level"] = level;
        Profile["experience"] = experience;
        foreach (var awards in reached) GiveAwards(awards);
    }

    /// <summary>The experience of <paramref name="amount"/> of a product produced and collected: its "exp_up" each (game/product),
    /// as the client adds it (FactoryObject/MineObject.ShipProduct, AgriculturalField's harvest).</summary>
    public void AddProductExperience(int productId, int amount) => AddExperience(amount * Int((Balance("product").Node["products"] as JsonArray ?? new JsonArray())
        .FirstOrDefault(p => Int(p?["id"]) == productId)?["exp_up"]));

    public void AddProduct(int productId, int amount)
    {
        var products = Profile["user_products"] as JsonObject ?? new JsonObject();
        Profile["user_products"] = products;
        var key = productId.ToString();
        var now = Int(products[key]);
        if (now + amount < 0) throw new GameError(422, "not enough of product " + productId + ": " + now + " < " + -amount);
        if (now + amount == 0) products.Remove(key); else products[key] = now + amount;
    }

    /// <summary>Adds crystals of <paramref name="color"/> (ECrystallColor: 1 red, 2 green, 3 blue) to the profile's
    /// "crystals" ([{"type","count"}]) -> the player's count of that colour now.</summary>
    public int AddCrystals(int color, int amount)
    {
        var crystals = Profile["crystals"] as JsonArray ?? new JsonArray();
        Profile["crystals"] = crystals;
        var pack = crystals.FirstOrDefault(c => Int(c?["type"]) == color);
        if (pack == null) crystals.Add(pack = new JsonObject { ["type"] = color, ["count"] = 0 });
        var now = Int(pack["count"]);
        if (now + amount < 0) throw new GameError(422, "not enough crystals of colour " + color + ": " + now + " < " + -amount);
        pack["count"] = now + amount;
        return now + amount;
    }

    /// <summary>Takes a Price ({"cost_soft","cost_hard","cost_resources":{product:count},"cost_type"}) from the player:
    /// soft for cost types 1,4,5,7, hard for 2,4,6,7, products for 3,5,6,7 (as the client's Price reads them).</summary>
    public void Pay(JsonNode cost)
    {
        if (cost == null) return;
        var type = Int(cost["cost_type"], 1);
        bool soft = type is 1 or 4 or 5 or 7, hard = type is 2 or 4 or 6 or 7, products = type is 3 or 5 or 6 or 7;
        if (soft && Int(Profile["nano_coins"]) < Int(cost["cost_soft"])) throw new GameError(422, "not enough coins");
        if (hard && Int(Profile["premium_coins"]) < Int(cost["cost_hard"])) throw new GameError(422, "not enough premium coins");
        if (soft) AddSoft(-Int(cost["cost_soft"]));
        if (hard) AddHard(-Int(cost["cost_hard"]));
        if (products && cost["cost_resources"] is JsonObject resources)
            foreach (var pair in resources) AddProduct(int.Parse(pair.Key), -Int(pair.Value));
    }

    /// <summary>The premium coins that skip a wait of <paramref name="seconds"/> (game/skip: the first interval longer than
    /// the wait, else the last; as MSkipIntervalsData.GetCurrencyForTime). A construction's, a mine's or a factory's skip
    /// (<paramref name="freeInTutorial"/>) is free until the hard tutorial has ended (tutorial_step 1000), as the client
    /// prices it (MapBuilding.CurrentSkipPrice, MineObject, FactoryObject).</summary>
    public int SkipPrice(long seconds, bool freeInTutorial = false)
    {
        if (freeInTutorial && InHardTutorial) return 0;
        var intervals = (Balance("skip").Node["skip_intervals"] as JsonArray ?? new JsonArray()).OrderBy(i => Int(i?["time_skip"])).ToList();
        var interval = intervals.FirstOrDefault(i => seconds < Int(i?["time_skip"])) ?? intervals.LastOrDefault();
        return Int(interval?["price"]);
    }

    /// <summary>Gives the player the award actions ({"action_type", "params":[{"attribute_name":"value_1","value"}]}):
    /// coins (2), premium coins (3), experience (4), products (5: value_1 product, value_2 count), nano gems (7).</summary>
    public JsonArray GiveAwards(JsonNode awards)
    {
        var given = new JsonArray();
        foreach (var award in awards as JsonArray ?? new JsonArray())
        {
            int Param(string name) => Int((award["params"] as JsonArray ?? new JsonArray())
                .FirstOrDefault(p => (string)p?["attribute_name"] == name)?["value"]);
            switch (Int(award["action_type"]))
            {
                case 2: AddSoft(Param("value_1")); break;
                case 3: AddHard(Param("value_1")); break;
                case 4: AddExperience(Param("value_1")); break;
                case 5: AddProduct(Param("value_1"), Math.Max(1, Param("value_2"))); break;
                case 7: AddGems(Param("value_1")); break;
            }
            given.Add(award.DeepClone());
        }
        return given;
    }

    // ---------------------------------------------------------------- maps and map objects

    /// <summary>The player's map of business sector <paramref name="sector"/> (0 global, 1 town, 3 industry, 5 farm).</summary>
    public JsonObject Map(int sector) =>
        Player("maps")[sector.ToString()] as JsonObject ?? throw new GameError(404, "the player has no map of sector " + sector);

    public IEnumerable<(int Sector, JsonArray Buildings)> Maps =>
        ((JsonObject)Player("maps")).Select(p => (int.Parse(p.Key), p.Value?["map_buildings"] as JsonArray ?? new JsonArray()));

    public JsonObject FindMapObject(int mapId, out JsonArray owner)
    {
        foreach (var (_, buildings) in Maps)
            foreach (var building in buildings)
                if (Int(building["building_map_id"]) == mapId)
                {
                    owner = buildings;
                    return (JsonObject)building;
                }
        throw new GameError(404, "no map object with id " + mapId);
    }

    public JsonObject FindMapObject(int mapId) => FindMapObject(mapId, out _);

    public int NextMapId() => Maps.SelectMany(m => m.Buildings).Select(b => Int(b["building_map_id"])).DefaultIfEmpty(0).Max() + 1;

    /// <summary>The balance model (game/building.json) of building type <paramref name="buildingId"/> at <paramref name="level"/>, or null.</summary>
    public JsonObject BuildingModel(int buildingId, int level) =>
        (Balance("building").Node as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .FirstOrDefault(m => Int(m["building_id"]) == buildingId && Int(m["building_level"]) == level);

    /// <summary>A new map object of the player, as the map keeps it.</summary>
    public JsonObject NewMapObject(JsonObject model, int x, int y)
    {
        var obj = new JsonObject
        {
            ["building_id"] = Int(model["building_id"]),
            ["building_logic_type"] = Int(model["building_logic_type"]),
            ["building_map_id"] = NextMapId(),
            ["building_level"] = Int(model["building_level"]),
            ["building_position"] = new JsonObject { ["x"] = x, ["y"] = y },
        };
        StartConstruction(obj, Int(model["max_construction_time"]));
        if (model["products_for_upgrade"] is JsonArray products) obj["products_for_upgrade"] = products.DeepClone(); // as the client's model
        if (Int(model["building_logic_type"]) == Factory)
        {
            obj["produce_slot"] = new JsonArray();
            obj["slots_avaible"] = Int(model["slots_avaible"], 1);
            obj["energy"] = true;
        }
        return obj;
    }

    /// <summary>Starts building (or upgrading) <paramref name="obj"/> for <paramref name="seconds"/>; 0 = done at once; until
    /// the hard tutorial has ended (tutorial_step 1000), 5 s, as the client times it (MMapObject.CurrentLevelContructionTime). A
    /// construction that ends gives the player the level built's "user_exp_for_up" (as MapBuilding.FinishBuildingLocal).</summary>
    public void StartConstruction(JsonObject obj, int seconds)
    {
        if (seconds > 0)
        {
            if (InHardTutorial) seconds = 5;
            obj["_build_end"] = Now + seconds;
            obj["building_build_time"] = seconds;
        }
        else
        {
            if (Int(obj["building_build_time"]) != -1) AddExperience(Int(BuildingModel(Int(obj["building_id"]), Int(obj["building_level"]))?["user_exp_for_up"]));
            obj.Remove("_build_end");
            obj["building_build_time"] = -1;
        }
    }

    /// <summary>What the client reads of a stored document: "building_build_time", "time_left" and a laboratory's
    /// "time_left_finishing_cycle" from the end times the stand-in keeps ("_build_end", "_end", "_cycle_end"; -1 = built,
    /// as MMapObject.IsConstructed reads it), the city taxes gathered so far, and no "_"-fields.</summary>
    public JsonNode View(JsonNode node)
    {
        switch (node)
        {
            case JsonObject obj:
            {
                var result = new JsonObject();
                foreach (var pair in obj)
                    if (!pair.Key.StartsWith('_')) result[pair.Key] = View(pair.Value);
                if (obj["_build_end"] != null)
                {
                    var left = Long(obj["_build_end"]) - Now;
                    result["building_build_time"] = left > 0 ? left : -1;
                }
                if (obj["_end"] != null) result["time_left"] = Math.Max(0, Long(obj["_end"]) - Now);
                if (obj["_cycle_end"] != null) result["time_left_finishing_cycle"] = Math.Max(0, Long(obj["_cycle_end"]) - Now);
                if (obj["_end"] != null && obj.ContainsKey("done_at")) result["done_at"] = Math.Max(0, Long(obj["_end"]) - Now); // a growing crop
                if (obj["last_time_taxes"] != null && obj["min_time"] != null) result["current"] = TaxesGathered(obj);
                return result;
            }
            case JsonArray array:
                return new JsonArray(array.Select(View).ToArray());
            default:
                return node?.DeepClone();
        }
    }

    /// <summary>The coins the city hall has gathered since taxes were last collected ("taxes" a day, at most "max_time" seconds' worth).</summary>
    public int TaxesGathered(JsonNode taxes)
    {
        var seconds = Math.Clamp(Now - Long(taxes["last_time_taxes"]), 0, Math.Max(0, Long(taxes["max_time"], 86400)));
        return (int)(Long(taxes["taxes"]) * seconds / 86400);
    }

    /// <summary>The ids of the player's buildings other than roads (all count as connected to the main road).</summary>
    /// <summary>The map's buildings (not roads) that a road joined to the map's main road (its entry: a road of level 200,
    /// RoadLevelType.EnterPoint) touches beside them, and the others; each building's "exit_to_main_road" is set so.</summary>
    public (JsonArray exit, JsonArray notExit) RoadExits(JsonArray buildings)
    {
        var roads = buildings.Where(b => Int(b["building_logic_type"]) == Road)
            .ToDictionary(b => (Int(b["building_position"]["x"]), Int(b["building_position"]["y"])), b => Int(b["building_level"]) == 200);
        var joined = new HashSet<(int, int)>(roads.Where(r => r.Value).Select(r => r.Key));
        var queue = new Queue<(int x, int y)>(joined);
        while (queue.Count > 0)
        {
            var (x, y) = queue.Dequeue();
            foreach (var next in new[] { (x + 1, y), (x - 1, y), (x, y + 1), (x, y - 1) })
                if (roads.ContainsKey(next) && joined.Add(next)) queue.Enqueue(next);
        }
        JsonArray exit = new(), notExit = new();
        foreach (var b in buildings.Where(b => Int(b["building_logic_type"]) != Road))
        {
            var size = BuildingModel(Int(b["building_id"]), Int(b["building_level"]))?["dimensions"];
            int x = Int(b["building_position"]["x"]), y = Int(b["building_position"]["y"]), w = Int(size?["x"], 1), h = Int(size?["y"], 1);
            var touches = Enumerable.Range(x, w).Any(i => joined.Contains((i, y - 1)) || joined.Contains((i, y + h)))
                          || Enumerable.Range(y, h).Any(j => joined.Contains((x - 1, j)) || joined.Contains((x + w, j)));
            b["exit_to_main_road"] = touches;
            (touches ? exit : notExit).Add(Int(b["building_map_id"]));
        }
        return (exit, notExit);
    }
}

// Stand-in for the AllaVex game server (a game's server is not rebuilt): the routes of agricultural fields and power
// plants. A field (map object of logic type 6) keeps what grows on it as "current_producing_good" {"product_id",
// "amount", "incoming_goods", "type" (26 = fertilized), "done_at" = the seconds left, from its end time "_end"}, null when
// empty; its balance (game/building.json) gives the seeds it takes ("rules".available_producing_goods) and its
// "fertilizer". A power plant (logic type 12) supplies the factories and mines (2, 14) in its area, computed as the
// client's PowerPlantHighlightController draws it (AoeUtlitis.GetAoeOffsetPosition2 of "aoe_type", "dimensions" and
// "electricity_distance_x/y"); each building keeps "energy" and "energy_cover" (the plants covering it), each plant
// "cover_buildings" and "uncover_buildings" (covered before the last change, no longer).
using System.Text.Json.Nodes;

namespace AllaVex.GameServer;

public static class FieldsAndPowerRoutes
{
    public const int Field = 6, PowerPlant = 12, Mine = 14; // MapObjectintTypes
    private const int Fertilized = 26; // AgriculturalField: current_producing_good.type of a fertilized crop

    public static void Map(WebApplication app)
    {
        // ------------------------------------------------------------ agricultural fields
        // StartGrowing: building_id (map id), product_id (the seed) -> true; the seed leaves the warehouse
        GameServerHost.Map(app, "POST", "/v1/factory/agricultural-field", (req, st) =>
        {
            var field = st.FindMapObject(req.Int("building_id"));
            if (field["current_producing_good"] is JsonObject) throw new GameError(422, "field " + req.Str("building_id") + " is not empty");
            var model = st.BuildingModel(GameState.Int(field["building_id"]), GameState.Int(field["building_level"]));
            var seed = req.Int("product_id").ToString();
            var rule = (model?["rules"]?["available_producing_goods"] as JsonArray ?? new JsonArray())
                       .FirstOrDefault(r => r?["incoming_goods"]?[seed] != null)
                       ?? throw new GameError(422, "field " + field["building_id"] + " does not grow product " + seed);
            foreach (var (product, count) in (JsonObject)rule["incoming_goods"]!) st.AddProduct(int.Parse(product), -GameState.Int(count));
            field["current_producing_good"] = new JsonObject
            {
                ["product_id"] = int.Parse(seed), ["amount"] = GameState.Int(rule["amount"]), ["incoming_goods"] = rule["incoming_goods"]!.DeepClone(),
                ["type"] = 0, ["done_at"] = 0, ["_end"] = st.Now + GameState.Int(rule["producing_time"]),
            };
            return true;
        });
        // VerifyGrowing -> the seconds left (bare number)
        GameServerHost.Map(app, "GET", "/v1/factory/agricultural-field/{id}", (req, st) => SecondsLeft(st, Growing(st, req, out _)));
        // Harvesting: the ripe crop goes to the warehouse, the field is empty -> {"nano_gems"}
        GameServerHost.Map(app, "PUT", "/v1/factory/agricultural-field/{id}", (req, st) =>
        {
            var crop = Growing(st, req, out var field);
            if (SecondsLeft(st, crop) > 0) throw new GameError(422, "the crop of field " + req.Str("id") + " is not ripe yet");
            st.AddProduct(GameState.Int(crop["product_id"]), GameState.Int(crop["amount"]));
            st.AddProductExperience(GameState.Int(crop["product_id"]), GameState.Int(crop["amount"]));
            field["current_producing_good"] = null;
            return new JsonObject { ["nano_gems"] = 0 };
        });
        // SkipAgriculturalGrowing: the crop is ripe now, for the premium coins of the time left (game/skip) -> true
        GameServerHost.Map(app, "GET", "/v1/factory/agricultural-skip/extra/{id}", (req, st) =>
        {
            var crop = Growing(st, req, out _);
            var left = SecondsLeft(st, crop);
            if (left <= 0) return false;
            st.AddHard(-st.SkipPrice(left));
            crop["_end"] = st.Now;
            return true;
        });
        // FertilizeAgriculturalGrowing: one fertilizer (the field's balance "fertilizer") halves the time left -> the seconds left
        GameServerHost.Map(app, "PUT", "/v1/factory/agricultural-skip/{id}", (req, st) =>
        {
            var crop = Growing(st, req, out var field);
            var left = SecondsLeft(st, crop);
            if (GameState.Int(crop["type"]) == Fertilized || left <= 0) throw new GameError(422, "field " + req.Str("id") + " cannot be fertilized");
            var model = st.BuildingModel(GameState.Int(field["building_id"]), GameState.Int(field["building_level"]));
            st.AddProduct(GameState.Int(model?["fertilizer"]), -1);
            crop["type"] = Fertilized;
            crop["_end"] = st.Now + left / 2;
            return left / 2;
        });

        // ------------------------------------------------------------ power plants
        // SwitchAoeLayout (isEnegry: PUT): type = AoeLayout -> MoveMapObjectResponce (the plant, the buildings whose supply changed)
        GameServerHost.Map(app, "PUT", "/v1/user/player-building/{id}", (req, st) =>
        {
            var plant = st.FindMapObject(req.Int("id"), out var buildings);
            if (GameState.Int(plant["building_logic_type"]) != PowerPlant) throw new GameError(422, "map object " + req.Str("id") + " is not a power plant");
            plant["aoe_type"] = req.Int("type");
            var (enabled, disabled) = Supply(st, buildings);
            st.RoadExits(buildings);
            return new JsonObject
            {
                ["model"] = st.View(plant), ["exit_to_main_road"] = plant["exit_to_main_road"]?.DeepClone(), ["energy"] = 1,
                ["happiness"] = GameState.Int(st.Profile["city"]?["happiness"], 100),
                ["energy_enabled"] = enabled, ["energy_disabled"] = disabled,
            };
        });
    }

    private static JsonObject Growing(GameState st, Req req, out JsonObject field)
    {
        field = st.FindMapObject(req.Int("id"));
        return field["current_producing_good"] as JsonObject ?? throw new GameError(422, "nothing grows on field " + req.Str("id"));
    }

    private static long SecondsLeft(GameState st, JsonNode crop) => Math.Max(0, GameState.Long(crop["_end"]) - st.Now);

    /// <summary>Works out which factories and mines of <paramref name="buildings"/> (one map) the built power plants
    /// supply, stores it ("energy", "energy_cover", the plants' "cover_buildings"/"uncover_buildings") and returns
    /// the ids of the buildings that got and that lost their supply.</summary>
    public static (JsonArray Enabled, JsonArray Disabled) Supply(GameState st, JsonArray buildings)
    {
        var plants = buildings.OfType<JsonObject>()
            .Where(b => GameState.Int(b["building_logic_type"]) == PowerPlant && GameState.Long(b["_build_end"]) <= st.Now).ToList();
        var users = buildings.OfType<JsonObject>().Where(b => GameState.Int(b["building_logic_type"]) is GameState.Factory or Mine).ToList();
        var covered = plants.ToDictionary(p => p, p => users.Where(u => Covers(st, p, u)).ToList());
        foreach (var plant in plants)
        {
            var now = covered[plant].Select(Id).ToHashSet();
            var before = (plant["cover_buildings"] as JsonArray ?? new JsonArray()).Select(i => GameState.Int(i));
            plant["uncover_buildings"] = Ids(before.Where(i => !now.Contains(i)));
            plant["cover_buildings"] = Ids(now);
        }
        var enabled = new JsonArray();
        var disabled = new JsonArray();
        foreach (var user in users)
        {
            var by = plants.Where(p => covered[p].Contains(user)).Select(Id).ToList();
            var powered = by.Count > 0;
            if (powered != (user["energy"]?.GetValue<bool>() == true)) (powered ? enabled : disabled).Add(Id(user));
            user["energy"] = powered;
            user["energy_cover"] = Ids(by);
        }
        return (enabled, disabled);
    }

    internal static int Id(JsonNode building) => GameState.Int(building["building_map_id"]);

    internal static JsonArray Ids(IEnumerable<int> ids) => new(ids.Select(i => (JsonNode)i).ToArray());

    /// <summary>PowerPlantHighlightController: the building's centre lies in the plant's area (its centre moved by the
    /// layout, half extents floor(size / 2 + distance)); an entertainment building's area likewise, by "happiness_distance".</summary>
    internal static bool Covers(GameState st, JsonObject plant, JsonObject building, string distance = "electricity_distance")
    {
        var model = st.BuildingModel(GameState.Int(plant["building_id"]), GameState.Int(plant["building_level"]));
        float w = GameState.Int(model?["dimensions"]?["x"], 1), h = GameState.Int(model?["dimensions"]?["y"], 1);
        float ax = GameState.Int(model?[distance + "_x"]), ay = GameState.Int(model?[distance + "_y"]);
        var (ox, oy) = GameState.Int(plant["aoe_type"]) switch // AoeLayout: Center 0, BottomLeft 1, BottomRight 2, TopLeft 3, TopRight 4
        {
            1 => (ax + w / 2, -ay + h / 2),
            2 => (ax + w / 2, ay + h / 2),
            3 => (-ax + w / 2, -ay + h / 2),
            4 => (-ax + w / 2, ay + h / 2),
            _ => (w / 2, h / 2),
        };
        float rx = MathF.Floor(w / 2 + ax), ry = MathF.Floor(h / 2 + ay);
        var size = st.BuildingModel(GameState.Int(building["building_id"]), GameState.Int(building["building_level"]))?["dimensions"];
        var dx = MathF.Abs(GameState.Int(building["building_position"]?["x"]) + GameState.Int(size?["x"], 1) / 2f - (GameState.Int(plant["building_position"]?["x"]) + ox));
        var dy = MathF.Abs(GameState.Int(building["building_position"]?["y"]) + GameState.Int(size?["y"], 1) / 2f - (GameState.Int(plant["building_position"]?["y"]) + oy));
        return (dx < rx && dy <= ry) || (dx <= rx && dy < ry);
    }
}

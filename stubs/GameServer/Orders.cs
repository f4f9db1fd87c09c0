// Stand-in for the AllaVex game server (a game's server is not rebuilt): the orders' routes. The sectors' order desks
// (data/player/order-desks.json), the city order desk's trucks (city-order-desk.json) and the food supply stations
// (food-supply.json, the stations themselves being map objects of logic type 11 in maps.json). Times the client reads
// are absolute (unix seconds): an order slot's "time_next_order", a truck's "time_return", a station's "time_off".
// The "_"-fields of the documents are the stand-in's own: the next orders to come ("_orders", taken in turn by "_next"),
// the waiting after an order ("_wait"), a truck's trip ("_trip_time"), the coins a station's supply adds to the bank of
// each house it covers ("_bank_reward").
using System.Text.Json.Nodes;

namespace AllaVex.GameServer;

public static class OrderRoutes
{
    public const int TruckStandby = 0, TruckInTrip = 1, TruckReturned = 2, TruckLocked = 5; // TruckStatus
    public const int SupplyStandby = 0, SupplyLaunched = 1, SupplyReady = 3; // SupplyFoodInfoStatus
    public const int SupplyFood = 11; // MapObjectintTypes.SupplyFood

    public static void Map(WebApplication app)
    {
        // ------------------------------------------------------------ the sectors' order desks
        // LoadOrderDesks -> OrderDesks; a waiting slot whose time has come gets the next order
        GameServerHost.Map(app, "GET", "/v1/user/player-order", (_, st) => st.View(OrderDesks(st)));
        // CompleteOrder: sector_id, position (type=1: for a watched video, the products stay); gives the award,
        // the slot waits for its next order -> the order desks
        GameServerHost.Map(app, "PUT", "/v1/user/player-order/{id}", (req, st) =>
        {
            var (sector, slot) = FindOrder(st, req);
            if (req.Str("type") != "1")
                foreach (var item in (JsonArray)slot["products"]!)
                    st.AddProduct(GameState.Int(item?["product_id"]), -GameState.Int(item?["count"]));
            var awards = slot["awards"];
            st.AddSoft(GameState.Int(awards?["coins"]));
            st.AddExperience(GameState.Int(awards?["exp"]));
            if (awards?["product"] is JsonObject product)
                st.AddProduct(GameState.Int(product["product_id"]), GameState.Int(product["count"]));
            StartWaiting(st, sector, slot);
            return st.View(OrderDesks(st));
        });
        // RejectOrder: the slot waits for its next order -> the order desks
        GameServerHost.Map(app, "DELETE", "/v1/user/player-order/{id}", (req, st) =>
        {
            var (sector, slot) = FindOrder(st, req);
            StartWaiting(st, sector, slot);
            return st.View(OrderDesks(st));
        });
        // SkipOrderWaiting: sector_id, position; the next order comes now for "skip_price" premium coins
        GameServerHost.Map(app, "GET", "/v1/user/player-order/extra/{position}", (req, st) =>
        {
            var desks = OrderDesks(st);
            var slot = Slot(desks, req.Int("sector_id"), req.Int("position"));
            if (!IsWaiting(slot)) throw new GameError(422, "order slot " + req.Str("position") + " does not wait for an order");
            st.AddHard(-GameState.Int(desks["skip_price"]));
            slot["time_next_order"] = st.Now;
            OrderDesks(st);
            return true;
        });

        // ------------------------------------------------------------ the city order desk's trucks
        // LoadCityOrderDesk -> CityOrderDesk (a truck whose trip is over is back with its award)
        GameServerHost.Map(app, "GET", "/v1/user/city-order", (_, st) => st.View(CityOrderDesk(st)));
        // LoadSlot: the slot's products go into the truck, the slot's coins to the player
        GameServerHost.Map(app, "PUT", "/v1/user/truck-slot/{id}", (req, st) =>
        {
            var id = req.Int("id");
            var truck = Trucks(st).FirstOrDefault(t => TruckSlots(t).Any(s => GameState.Int(s?["id"]) == id))
                        ?? throw new GameError(404, "no truck slot " + id);
            var slot = TruckSlots(truck).First(s => GameState.Int(s?["id"]) == id)!;
            if (GameState.Int(truck["status"]) != TruckStandby) throw new GameError(422, "truck " + truck["id"] + " is not at the desk");
            if (GameState.Int(slot["status"]) == 1) throw new GameError(422, "truck slot " + id + " is loaded");
            st.AddProduct(GameState.Int(slot["product_id"]), -GameState.Int(slot["count"]));
            st.AddSoft(GameState.Int(slot["award_coins"]));
            slot["status"] = 1;
            return true;
        });
        // PUT /v1/user/city-order/{id}: action = send (-> {"time_return"}) | award (product_id) | unlock
        GameServerHost.Map(app, "PUT", "/v1/user/city-order/{id}", (req, st) =>
        {
            var desk = CityOrderDesk(st);
            var truck = Truck(st, req.Int("id"));
            var status = GameState.Int(truck["status"]);
            switch (req.Str("action"))
            {
                case "send": // SendCityOrder: every slot loaded; the truck is away for "_trip_time"
                    if (status != TruckStandby) throw new GameError(422, "truck " + truck["id"] + " is not at the desk");
                    if (TruckSlots(truck).Any(s => GameState.Int(s?["status"]) != 1)) throw new GameError(422, "truck " + truck["id"] + " is not loaded");
                    truck["status"] = TruckInTrip;
                    truck["time_return"] = st.Now + GameState.Int(desk["_trip_time"], 600);
                    return new JsonObject { ["time_return"] = GameState.Long(truck["time_return"]) };
                case "award": // TakeTruckAward: one product of the award; the last one brings the next order
                    if (status != TruckReturned) throw new GameError(422, "truck " + truck["id"] + " is not back");
                    var awards = (JsonObject)truck["awards"]!;
                    var productId = req.Str("product_id");
                    if (awards[productId ?? ""] == null) throw new GameError(422, "truck " + truck["id"] + " has no award of product " + productId);
                    st.AddProduct(int.Parse(productId!), GameState.Int(awards[productId!]));
                    awards.Remove(productId!);
                    if (awards.Count == 0) NextTruckOrder(st, desk, truck);
                    return true;
                case "unlock": // UnlockCar: "prices"[position - 1] premium coins
                    if (status != TruckLocked) throw new GameError(422, "truck " + truck["id"] + " is not locked");
                    st.AddHard(-GameState.Int(((JsonArray)desk["prices"]!)[GameState.Int(truck["position"]) - 1]));
                    truck["status"] = TruckStandby;
                    return true;
                default:
                    throw new GameError(400, "unknown action '" + req.Str("action") + "'");
            }
        });
        // SkipOrderWaiting (truck): the trip ends now, for the premium price of the time left (game/skip.json)
        GameServerHost.Map(app, "GET", "/v1/user/city-order/extra/{id}", (req, st) =>
        {
            var truck = Truck(st, req.Int("id"));
            if (GameState.Int(truck["status"]) != TruckInTrip) throw new GameError(422, "truck " + truck["id"] + " is not on a trip");
            st.AddHard(-st.SkipPrice(GameState.Long(truck["time_return"]) - st.Now));
            truck["status"] = TruckReturned;
            truck["time_return"] = 0;
            return true;
        });

        // ------------------------------------------------------------ food supply stations
        // SwitchAoeLayout (a station: POST): type = AoeLayout -> MoveMapObjectResponce (the station as Station gives it)
        GameServerHost.Map(app, "POST", "/v1/user/player-building/{id}", (req, st) =>
        {
            var station = st.FindMapObject(req.Int("id"));
            if (GameState.Int(station["building_logic_type"]) == CityHappiness.Entertainment) return GameServerHost.SwitchHappinessLayout(st, station, req.Int("type"));
            if (GameState.Int(station["building_logic_type"]) != SupplyFood) throw new GameError(422, "map object " + req.Str("id") + " is not a food supply station");
            station["aoe_type"] = req.Int("type");
            return new JsonObject { ["model"] = Station(st, station), ["exit_to_main_road"] = true };
        });
        // LoadSupplyInfo / ReLoadSupplyInfo -> FoodSupplyInfosResponse {"supply_infos": {map id: ISupplyFoodInfo}}
        GameServerHost.Map(app, "GET", "/v1/user/player-food-supply", (_, st) =>
            new JsonObject { ["supply_infos"] = st.View(SupplyInfos(st)) });
        // PushSupplyProduct: the slot's products go into the station, whose supply runs "max_timer" / slots longer;
        // the houses it covers are supplied until then -> FoodSupplyBuildingInfoResponse
        GameServerHost.Map(app, "GET", "/v1/user/player-food-supply/{slotId:int}", (req, st) =>
        {
            var slotId = req.Int("slotId");
            var (stationId, info) = SupplyInfos(st).Select(p => (p.Key, Info: (JsonObject)p.Value!))
                .FirstOrDefault(p => SupplySlots(p.Info).Any(s => GameState.Int(s?["id"]) == slotId));
            if (info == null) throw new GameError(404, "no food supply slot " + slotId);
            var slot = SupplySlots(info).First(s => GameState.Int(s?["id"]) == slotId)!;
            if (slot["status"]?.GetValue<bool>() == true) throw new GameError(422, "food supply slot " + slotId + " is loaded");
            if (GameState.Int(info["status"]) == SupplyReady) throw new GameError(422, "the supply of station " + stationId + " waits for its reward to be claimed");
            var station = st.FindMapObject(int.Parse(stationId));
            st.AddProduct(GameState.Int(slot["product_id"]), -GameState.Int(slot["count"]));
            slot["status"] = true;
            var start = GameState.Int(info["status"]) == SupplyLaunched ? GameState.Long(info["time_off"]) : st.Now;
            var model = st.BuildingModel(GameState.Int(station["building_id"]), GameState.Int(station["building_level"]));
            info["time_off"] = start + GameState.Int(model?["max_timer"], 600) / Math.Max(1, SupplySlots(info).Count);
            info["status"] = SupplyLaunched;
            foreach (var house in CoveredHouses(st, station))
            {
                var boosters = house["food_building"] as JsonArray ?? new JsonArray();
                house["food_building"] = boosters;
                var booster = boosters.FirstOrDefault(b => GameState.Int(b?["id"]) == GameState.Int(station["building_map_id"]));
                if (booster == null) boosters.Add(booster = new JsonObject { ["id"] = GameState.Int(station["building_map_id"]), ["start"] = st.Now });
                booster["end"] = GameState.Long(info["time_off"]);
            }
            return SupplyAnswer(st, station, info);
        });
        // ClaimSupplyReward: the supply is over; each covered house's bank gets "_bank_reward" coins, the station
        // waits for products again -> FoodSupplyBuildingInfoResponse
        GameServerHost.Map(app, "PUT", "/v1/user/player-food-supply/{id:int}", (req, st) =>
        {
            var stationId = req.Int("id");
            var info = SupplyInfos(st)[stationId.ToString()] as JsonObject ?? throw new GameError(404, "no food supply station " + stationId);
            if (GameState.Int(info["status"]) != SupplyReady) throw new GameError(422, "the supply of station " + stationId + " is not over");
            var station = st.FindMapObject(stationId);
            foreach (var house in CoveredHouses(st, station))
            {
                house["bank"] = GameState.Int(house["bank"]) + GameState.Int(info["_bank_reward"]);
                if (house["food_building"] is JsonArray boosters)
                    foreach (var booster in boosters.Where(b => GameState.Int(b?["id"]) == stationId).ToList()) boosters.Remove(booster);
            }
            foreach (var slot in SupplySlots(info)) slot!["status"] = false;
            info["status"] = SupplyStandby;
            info["time_off"] = 0;
            return SupplyAnswer(st, station, info);
        });
    }

    // ---------------------------------------------------------------- order desks

    /// <summary>The order desks, each waiting slot whose time has come given the sector's next order.</summary>
    private static JsonObject OrderDesks(GameState st)
    {
        var desks = (JsonObject)st.Player("order-desks");
        foreach (var (_, sector) in desks["sectors"] as JsonObject ?? new JsonObject())
            foreach (var (_, slot) in sector?["orders"] as JsonObject ?? new JsonObject())
                if (IsWaiting(slot) && GameState.Long(slot!["time_next_order"]) <= st.Now)
                {
                    var orders = (JsonArray)sector!["_orders"]!;
                    var next = GameState.Int(sector["_next"]);
                    var order = orders[next % orders.Count]!;
                    sector["_next"] = next + 1;
                    foreach (var (key, value) in (JsonObject)order) slot[key] = value?.DeepClone();
                    slot["time_next_order"] = 0;
                }
        return desks;
    }

    private static bool IsWaiting(JsonNode slot) => (slot?["products"] as JsonArray ?? new JsonArray()).Count == 0;

    private static JsonObject Slot(JsonObject desks, int sector, int position) =>
        desks["sectors"]?[sector.ToString()]?["orders"]?[position.ToString()] as JsonObject
        ?? throw new GameError(404, "no order slot " + position + " in sector " + sector);

    /// <summary>The order of the request (sector_id, position, and the order id of the route); 422 when the slot waits.</summary>
    private static (JsonObject Sector, JsonObject Slot) FindOrder(GameState st, Req req)
    {
        var desks = OrderDesks(st);
        var slot = Slot(desks, req.Int("sector_id"), req.Int("position"));
        if (GameState.Int(slot["id"]) != req.Int("id")) throw new GameError(404, "no order " + req.Str("id") + " at position " + req.Str("position"));
        if (IsWaiting(slot)) throw new GameError(422, "order slot " + req.Str("position") + " waits for its next order");
        return ((JsonObject)desks["sectors"]![req.Int("sector_id").ToString()]!, slot);
    }

    /// <summary>The slot's order is gone: it waits "_wait" seconds for the next one, which has a new id.</summary>
    private static void StartWaiting(GameState st, JsonObject sector, JsonObject slot)
    {
        var desks = (JsonObject)st.Player("order-desks");
        var nextId = (desks["sectors"] as JsonObject ?? new JsonObject())
            .SelectMany(s => s.Value?["orders"] as JsonObject ?? new JsonObject())
            .Select(o => GameState.Int(o.Value?["id"])).DefaultIfEmpty(0).Max() + 1;
        slot["id"] = nextId;
        slot["products"] = new JsonArray();
        slot["awards"] = new JsonObject { ["coins"] = 0, ["exp"] = 0 };
        slot["time_next_order"] = st.Now + GameState.Int(sector["_wait"], 600);
    }

    // ---------------------------------------------------------------- city order desk

    /// <summary>The city order desk, the trucks whose trip is over back with their award.</summary>
    private static JsonObject CityOrderDesk(GameState st)
    {
        var desk = (JsonObject)st.Player("city-order-desk");
        foreach (var truck in Trucks(desk))
            if (GameState.Int(truck["status"]) == TruckInTrip && GameState.Long(truck["time_return"]) <= st.Now)
            {
                truck["status"] = TruckReturned;
                truck["time_return"] = 0;
            }
        return desk;
    }

    private static IEnumerable<JsonObject> Trucks(JsonNode desk) =>
        (desk["orders"] as JsonObject ?? new JsonObject()).Select(p => (JsonObject)p.Value!);

    private static IEnumerable<JsonObject> Trucks(GameState st) => Trucks(CityOrderDesk(st));

    private static JsonArray TruckSlots(JsonNode truck) => truck["products"] as JsonArray ?? new JsonArray();

    private static JsonObject Truck(GameState st, int id) =>
        Trucks(st).FirstOrDefault(t => GameState.Int(t["id"]) == id) ?? throw new GameError(404, "no truck " + id);

    /// <summary>The truck's next order ("_orders" in turn): new slots, waiting at the desk.</summary>
    private static void NextTruckOrder(GameState st, JsonObject desk, JsonObject truck)
    {
        var orders = (JsonArray)desk["_orders"]!;
        var next = GameState.Int(desk["_next"]);
        var order = orders[next % orders.Count]!;
        desk["_next"] = next + 1;
        var slotId = Trucks(desk).SelectMany(TruckSlots).Select(s => GameState.Int(s?["id"])).DefaultIfEmpty(0).Max();
        var slots = new JsonArray();
        foreach (var item in (JsonArray)order["products"]!)
        {
            var slot = (JsonObject)item!.DeepClone();
            slot["id"] = ++slotId;
            slot["position"] = slots.Count + 1;
            slot["status"] = 0;
            slots.Add(slot);
        }
        truck["products"] = slots;
        truck["awards"] = order["awards"]!.DeepClone();
        truck["status"] = TruckStandby;
        truck["time_return"] = 0;
    }

    // ---------------------------------------------------------------- food supply

    /// <summary>The stations' supply infos by map id, each supply whose time is over ready for its reward.</summary>
    private static JsonObject SupplyInfos(GameState st)
    {
        var infos = (JsonObject)st.Player("food-supply")["supply_infos"]!;
        foreach (var (_, info) in infos)
            if (GameState.Int(info?["status"]) == SupplyLaunched && GameState.Long(info!["time_off"]) <= st.Now)
                info["status"] = SupplyReady;
        return infos;
    }

    private static JsonArray SupplySlots(JsonNode info) => info["products"] as JsonArray ?? new JsonArray();

    /// <summary>The houses (map objects) of the station's "cover_buildings".</summary>
    private static IEnumerable<JsonObject> CoveredHouses(GameState st, JsonObject station) =>
        (station["cover_buildings"] as JsonArray ?? new JsonArray()).Select(c => st.FindMapObject(GameState.Int(c?["building_map_id"])));

    /// <summary>The covered houses as CoveredBuildingInfo reads them.</summary>
    private static JsonArray CoveredInfos(GameState st, JsonObject station) => HouseInfos(st, CoveredHouses(st, station));

    private static JsonArray HouseInfos(GameState st, IEnumerable<JsonObject> houses) =>
        new(houses.Select(house => (JsonNode)new JsonObject
        {
            ["building_map_id"] = GameState.Int(house["building_map_id"]),
            ["bank"] = GameState.Int(house["bank"]),
            ["bank_per_second"] = house["bank_per_second"]?.DeepClone(),
            ["food_building"] = st.View(house["food_building"] ?? new JsonArray()),
            ["food_supply_cover"] = st.View(house["food_supply_cover"] ?? new JsonArray()),
        }).ToArray());

    private static JsonObject SupplyAnswer(GameState st, JsonObject station, JsonObject info) => new()
    {
        ["cover_buildings"] = CoveredInfos(st, station),
        ["food_supply_info"] = st.View(info),
    };

    /// <summary>A station that stands, as the client reads it after its construction or a change of its area
    /// (SupplyFoodMapBuilding.UpdateWithServerModel): the town's dwellings in its area ("distance") it covers now and those
    /// it covered before, its supply info (a new station's: its balance's "_products" slots, waiting for products).</summary>
    public static JsonObject Station(GameState st, JsonObject station)
    {
        var id = FieldsAndPowerRoutes.Id(station);
        var info = SupplyInfo(st, station);
        var before = CoveredHouses(st, station).ToList();
        var now = (st.Map(1)["map_buildings"] as JsonArray ?? new JsonArray()).OfType<JsonObject>()
            .Where(b => GameState.Int(b["building_logic_type"]) == CityHappiness.Dwelling && FieldsAndPowerRoutes.Covers(st, station, b, "distance")).ToList();
        foreach (var house in before.Union(now))
        {
            var by = (house["food_supply_cover"] as JsonArray ?? new JsonArray()).Select(i => GameState.Int(i)).Where(i => i != id);
            house["food_supply_cover"] = FieldsAndPowerRoutes.Ids(now.Contains(house) ? by.Append(id) : by);
        }
        station["cover_buildings"] = new JsonArray(now.Select(h => (JsonNode)new JsonObject { ["building_map_id"] = FieldsAndPowerRoutes.Id(h) }).ToArray());
        var view = (JsonObject)st.View(station);
        view["cover_buildings"] = HouseInfos(st, now);
        view["uncover_buildings"] = HouseInfos(st, before.Except(now));
        view["food_supply_info"] = st.View(info);
        return view;
    }

    /// <summary>The station's supply info, made with its purchase (the client reads one for every station, built or not):
    /// its balance's "_products" slots, waiting for products.</summary>
    public static JsonNode SupplyInfo(GameState st, JsonObject station)
    {
        var infos = SupplyInfos(st);
        var model = st.BuildingModel(GameState.Int(station["building_id"]), GameState.Int(station["building_level"]));
        var slotId = infos.Sum(i => SupplySlots(i.Value!).Count);
        return infos[FieldsAndPowerRoutes.Id(station).ToString()] ??= new JsonObject
        {
            ["status"] = SupplyStandby, ["time_off"] = 0, ["_bank_reward"] = model?["_bank_reward"]?.DeepClone(),
            ["products"] = new JsonArray((model?["_products"] as JsonArray ?? new JsonArray()).Select(p => (JsonNode)new JsonObject
                { ["id"] = ++slotId, ["product_id"] = p!["product_id"]!.DeepClone(), ["count"] = p["count"]!.DeepClone(), ["status"] = false }).ToArray()),
        };
    }

    /// <summary>A map as the client reads it: each food supply station with its "food_supply_info" and its covered
    /// houses' bank info (SupplyFoodMapBuilding reads both with the map).</summary>
    public static JsonNode WithFoodSupply(GameState st, JsonNode map)
    {
        var infos = SupplyInfos(st);
        foreach (var obj in map["map_buildings"] as JsonArray ?? new JsonArray())
        {
            if (obj is not JsonObject station || GameState.Int(station["building_logic_type"]) != SupplyFood) continue;
            var stored = st.FindMapObject(GameState.Int(station["building_map_id"]));
            if (infos[GameState.Int(station["building_map_id"]).ToString()] is JsonObject info) station["food_supply_info"] = st.View(info);
            station["cover_buildings"] = CoveredInfos(st, stored);
        }
        return map;
    }
}

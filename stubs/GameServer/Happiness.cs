// Stand-in for the AllaVex game server (a game's server is not rebuilt): the city's happiness. A built entertainment
// building (map object of logic type 15) covers the town's dwellings (1) in its area, computed as the client's
// HappinessHighlightController draws it (as a power plant's area: "aoe_type", "dimensions", "happiness_distance_x/y");
// each dwelling keeps "happiness_cover" (the entertainment buildings covering it) and "happiness_connected", each
// entertainment building "cover_buildings" and "uncover_buildings" (covered before the last change, no longer).
// A dwelling is happy ("happiness_connected") when it is covered, and the city's happiness (profile city.happiness) is
// the share of the town's dwellings that are happy, in per cent, rounded: the rule the client's
// HappinessData.OnHappinessInfoArrived states. Worked out again for each building answer (Program.cs Connections: a
// building finished, moved, roads built).
using System.Text.Json.Nodes;
using static AllaVex.GameServer.FieldsAndPowerRoutes;

namespace AllaVex.GameServer;

public static class CityHappiness
{
    public const int Dwelling = 1, Entertainment = 15; // MapObjectintTypes

    /// <summary>Works out which dwellings of the town the built entertainment buildings cover, stores it and the city's
    /// happiness, and returns the ids of the dwellings that became happy and that stopped being happy.</summary>
    public static (JsonArray Enabled, JsonArray Disabled) Update(GameState st)
    {
        var buildings = st.Map(1)["map_buildings"] as JsonArray ?? new JsonArray();
        var producers = buildings.OfType<JsonObject>()
            .Where(b => GameState.Int(b["building_logic_type"]) == Entertainment && GameState.Long(b["_build_end"]) <= st.Now).ToList();
        var dwellings = buildings.OfType<JsonObject>().Where(b => GameState.Int(b["building_logic_type"]) == Dwelling).ToList();
        foreach (var producer in producers)
        {
            // a new one has the layout of its balance (as the client's model of it)
            producer["aoe_type"] ??= st.BuildingModel(GameState.Int(producer["building_id"]), GameState.Int(producer["building_level"]))?["aoe_type"]?.DeepClone();
            var now = dwellings.Where(d => Covers(st, producer, d, "happiness_distance")).Select(Id).ToHashSet();
            var before = (producer["cover_buildings"] as JsonArray ?? new JsonArray()).Select(i => GameState.Int(i));
            producer["uncover_buildings"] = Ids(before.Where(i => !now.Contains(i)));
            producer["cover_buildings"] = Ids(now);
        }
        var enabled = new JsonArray();
        var disabled = new JsonArray();
        foreach (var dwelling in dwellings)
        {
            var by = producers.Where(p => ((JsonArray)p["cover_buildings"]).Any(i => GameState.Int(i) == Id(dwelling))).Select(Id).ToList();
            var happy = by.Count > 0;
            if (happy != (dwelling["happiness_connected"]?.GetValue<bool>() == true)) (happy ? enabled : disabled).Add(Id(dwelling));
            dwelling["happiness_connected"] = happy;
            dwelling["happiness_cover"] = Ids(by);
        }
        st.Profile["city"]!["happiness"] = dwellings.Count == 0 ? 0
            : (int)Math.Round(100.0 * dwellings.Count(d => d["happiness_connected"]!.GetValue<bool>()) / dwellings.Count);
        return (enabled, disabled);
    }
}

// Stand-in for the AllaVex game server (a game's server is not rebuilt): the player's in-game notifications (the mail),
// data/player/notifications.json ([{"id","created_at","is_read","type","title","message","rules"}], type as the
// client's NotificationTypes: 1 system, 4 gift, 5 help). The client polls those newer than the last id it holds and
// uses (reads) one with PUT; a used gift ("rules": product_id, count) puts its product into the player's storage.
using System.Text.Json.Nodes;

namespace AllaVex.GameServer;

public static class NotificationRoutes
{
    private const int GiftType = 4;

    public static void Map(WebApplication app)
    {
        // UpdateNotificationList: the unread notifications with an id above lastId (0: all of them)
        GameServerHost.Map(app, "GET", "/v1/user/player-notification/{lastId}", (req, st) =>
            new JsonArray(All(st).Where(n => GameState.Int(n["id"]) > req.Int("lastId") && !IsRead(n)).Select(n => st.View(n)).ToArray()));
        // UseNotification: name = the player's name in the social network; city-id
        GameServerHost.Map(app, "PUT", "/v1/user/player-notification/{id}", (req, st) =>
        {
            var notification = All(st).FirstOrDefault(n => GameState.Int(n["id"]) == req.Int("id"))
                               ?? throw new GameError(404, "no notification " + req.Str("id"));
            if (IsRead(notification)) throw new GameError(422, "notification " + req.Str("id") + " is already used");
            notification["is_read"] = true;
            if (GameState.Int(notification["type"]) == GiftType && GameState.Int(notification["rules"]?["product_id"]) > 0)
                st.AddProduct(GameState.Int(notification["rules"]["product_id"]), GameState.Int(notification["rules"]?["count"]));
            return true;
        });
    }

    private static IEnumerable<JsonObject> All(GameState st) => (st.Player("notifications") as JsonArray ?? new JsonArray()).OfType<JsonObject>();

    private static bool IsRead(JsonObject notification) => notification["is_read"] is JsonValue v && (v.TryGetValue(out bool b) ? b : GameState.Int(v) != 0);
}

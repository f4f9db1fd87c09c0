// Stand-in for the AllaVex game server (a game's server is not rebuilt): the social routes. The player's friends who
// play are data/player/friends.json (by their social network id); gifts and asks for help sent to a friend are kept in
// the friend's "helps" (type 2 a gift, type 1 an ask for help, as AskFriendData and the friends lists read them);
// a friend's city (its maps and locked sub-sectors) is served to a visit by the map routes; gift cards are bought for nano gems.
using System.Text.Json.Nodes;

namespace AllaVex.GameServer;

public static class SocialRoutes
{
    /// <summary>NotificationTypes of the client: what POST /v1/user/player-gift sends as "type".</summary>
    private const int GiftType = 4, HelpType = 5;
    /// <summary>AskFriendData.type of a friend's "helps": an ask for help, a gift.</summary>
    private const int AskHelp = 1, GiftSent = 2;
    private const int OneDay = 86400;

    public static void Map(WebApplication app)
    {
        // GetFriendCitiesList / GetFriendCity: social_ids = the friends' ids in the social network (comma separated),
        // type = the network -> [FriendCity] of those who play
        GameServerHost.Map(app, "GET", "/v1/user/social-friends", (req, st) =>
        {
            var ids = (req.Str("social_ids") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            return new JsonArray(Friends(st).Where(f => ids.Contains((string)f["friend_facebook_id"])).Select(f => st.View(f)).ToArray());
        });
        // SendSocialFriendsCount: fb_access_token = the player's Facebook token, by which the server would count the
        // player's Facebook friends (Facebook is not asked here): accepted
        GameServerHost.Map(app, "POST", "/v1/user/social-friends", (req, st) => true);
        // SendGift (type 4: friend_social_id, name) / AskForHelp (type 5: product_id, amount; city-id): once a day to each friend
        GameServerHost.Map(app, "POST", "/v1/user/player-gift", (req, st) =>
        {
            var friend = Friends(st).FirstOrDefault(f => (string)f["friend_facebook_id"] == req.Str("friend_social_id"))
                         ?? throw new GameError(404, "no friend " + req.Str("friend_social_id") + " plays");
            var helps = friend["helps"] as JsonArray ?? new JsonArray();
            friend["helps"] = helps;
            var kind = req.Int("type") switch
            {
                GiftType => GiftSent,
                HelpType => AskHelp,
                _ => throw new GameError(400, "unknown type '" + req.Str("type") + "'"),
            };
            if (helps.Any(h => GameState.Int(h?["type"]) == kind))
                throw new GameError(422, (kind == GiftSent ? "a gift was sent" : "help was asked") + " to this friend today");
            var help = new JsonObject { ["friend_id"] = GameState.Int(friend["friend_id"]), ["type"] = kind, ["timeleft"] = OneDay };
            if (kind == AskHelp)
            {
                help["product_id"] = req.Int("product_id");
                help["_amount"] = req.Int("amount");
            }
            helps.Add(help);
            return true;
        });
        // PurchaseGiftCard: a gift card (amount in dollars, country, type, for name and email) bought for its price in nano gems
        // (game/gift-amazon.json); the cards bought are kept in the profile's "_gift_cards"
        GameServerHost.Map(app, "POST", "/v1/gift/amazon", (req, st) =>
        {
            var types = st.Balance("gift-amazon").Node["cardList"]?[req.Str("country") ?? ""] as JsonArray;
            var gems = types?.ElementAtOrDefault(req.Int("type", -1))?[req.Str("amount") ?? ""]
                       ?? throw new GameError(404, "no gift card of $" + req.Str("amount") + " in " + req.Str("country"));
            st.AddGems(-GameState.Long(gems));
            var cards = st.Profile["_gift_cards"] as JsonArray ?? new JsonArray();
            st.Profile["_gift_cards"] = cards;
            cards.Add(new JsonObject { ["amount"] = req.Int("amount"), ["country"] = req.Str("country"), ["type"] = req.Int("type"), ["name"] = req.Str("name"), ["email"] = req.Str("email") });
            return true;
        });
        // LoadSubSectors: the locked sub-sectors of the player's city, or of a friend's city on a visit
        GameServerHost.Map(app, "GET", "/v1/user/locked-sector/{cityId}", (req, st) =>
        {
            var friend = Friends(st).FirstOrDefault(f => CityId(f) == req.Int("cityId"));
            return st.View(friend != null ? friend["_locked_sectors"] : st.Player("locked-sectors"));
        });
    }

    /// <summary>GET /v1/user/map: the player's map of the sector "type", or a friend's ("player_id" of a friend).</summary>
    public static JsonNode MapOf(GameState st, Req req)
    {
        var playerId = req.Int("player_id", GameState.Int(st.Profile["id"]));
        if (playerId == GameState.Int(st.Profile["id"])) return OrderRoutes.WithFoodSupply(st, st.View(st.Map(req.Int("type"))));
        var friend = Friends(st).FirstOrDefault(f => GameState.Int(f["friend_id"]) == playerId)
                     ?? throw new GameError(404, "no player " + playerId);
        return st.View(friend["_maps"]?[req.Int("type").ToString()] ?? throw new GameError(404, "player " + playerId + " has no map of sector " + req.Str("type")));
    }

    private static IEnumerable<JsonObject> Friends(GameState st) => (st.Player("friends") as JsonArray ?? new JsonArray()).OfType<JsonObject>();

    private static int CityId(JsonObject friend) => GameState.Int(friend["playerCity"]?[0]?["id"]);
}

/*
 * Holds the string keys that game code passes to the localization lookup, along with helpers that
 * build keys from ids. Most constants are complete keys. A few are prefixes, or format patterns
 * with {0} or {1} slots that must be filled with a number before use. The generator helpers fill
 * the patterns of the nested Objects class with an id's Value. GetStringForHint goes further: it
 * fetches the hint text through the LocalizationMLS instance and, for some hint types, puts a map
 * object's name into it. The string values are what gets looked up, so changing a value changes
 * which entry is found, while renaming a constant only touches its users.
 */
namespace Assets.Scripts.GameLogic.Utilites
{
    using Assets.LanraRa.Utilities;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;
    using AllaVex.GameLogic.BuildingSystem.MapObjects.Models.api;
    using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
#pragma warning disable
    using AllaVex.GameLogic.Quests;
    using AllaVex.GameLogic.TutorialAndHintsSystem.Hints;
#pragma warning restore
    using System;
    using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

    /// <summary>
    /// The class has no state, only constants, a nested class of patterns and static helpers. Every
    /// helper except GetStringForHint only calls string.Format. C# copies const strings into the
    /// calling code at compile time, so code in another assembly must be rebuilt before it sees a
    /// changed value.
    /// </summary>
    public static class LocalizationKeyConstants
    {
        #region : Dictionaries :
        /// <summary>
        /// Plain keys whose value is exactly the constant's name, with no placeholder, so they go
        /// to the lookup unchanged and a text search for one finds the other.
        /// </summary>
        public const string HOWTO_LABEL_ELECTRICITY = "HOWTO_LABEL_ELECTRICITY";
        /// <summary>
        /// Happiness steps 0 to 3 and burger steps 0 to 2 are separate constants rather than one
        /// {0} pattern, so a further step needs its own constant here.
        /// </summary>
        public const string HOWTO_LABEL_HAPPINESS_0 = "HOWTO_LABEL_HAPPINESS_0";
        public const string HOWTO_LABEL_HAPPINESS_1 = "HOWTO_LABEL_HAPPINESS_1";
        public const string HOWTO_LABEL_HAPPINESS_2 = "HOWTO_LABEL_HAPPINESS_2";
        public const string HOWTO_LABEL_HAPPINESS_3 = "HOWTO_LABEL_HAPPINESS_3";
        public const string HOWTO_LABEL_BURGERS_0 = "HOWTO_LABEL_BURGERS_0";
        public const string HOWTO_LABEL_BURGERS_1 = "HOWTO_LABEL_BURGERS_1";
        public const string HOWTO_LABEL_BURGERS_2 = "HOWTO_LABEL_BURGERS_2";

        // LOADING HINTS
        public const string LOADER_HINT_DEFAULT = "LOADER_HINT_DEFAULT_";

        // DIALOG A PANEL
        public const string BUILDINGSHOP_ITEM_LABEL_REACHED_MAX_NUMBER = "BUILDINGSHOP_ITEM_LABEL_REACHED_MAX_NUMBER";
        /// <summary>
        /// Shop item labels are complete keys with no slot, so no level or count can be carried by
        /// the key itself.
        /// </summary>
        public const string BUILDINGSHOP_ITEM_LABEL_REACH_LVL_TO_BUILD = "BUILDINGSHOP_ITEM_LABEL_REACH_LVL_TO_BUILD";
        public const string BUILDINGSHOP_ITEM_LABEL_UNLOCKS_AT_LVL = "BUILDINGSHOP_ITEM_LABEL_UNLOCKS_AT_LVL";
        public const string BUILDINGSHOP_ITEM_LABEL_REQUIRES_MORE_POWER = "BUILDINGSHOP_ITEM_LABEL_REQUIRES_MORE_POWER";
        /// <summary>
        /// DAILYBONUS_ITEM_LABEL_DAY holds no day number, so every day of the bonus uses this same
        /// key.
        /// </summary>
        public const string DAILYBONUS_ITEM_LABEL_DAY = "DAILYBONUS_ITEM_LABEL_DAY";
        /// <summary>
        /// GAMEPLAY_HINT is the only pattern in this group. GetStringForHint puts the integer value
        /// of a HintType into {0}, so a type whose value is 4 gives GAMEPLAY_HINT_4.
        /// </summary>
        public const string GAMEPLAY_HINT = "GAMEPLAY_HINT_{0}";
        public const string SHARED_LABEL_SUCCESS = "SHARED_LABEL_SUCCESS";

        // DIALOGS E PANEL
        public const string AUCTION_LABEL_SHOP = "AUCTION_LABEL_SHOP";
        public const string AUCTION_LABEL_MARKET = "AUCTION_LABEL_MARKET";
        public const string AUCTION_BTN_REFRESH_IN = "AUCTION_BTN_REFRESH_IN";
        public const string AUCTION_BTN_REFRESH = "AUCTION_BTN_REFRESH";
        /// <summary>
        /// Paid and free item removal are two separate keys, so the choice between them is made by
        /// picking a key, not by a value inserted into one.
        /// </summary>
        public const string AUCTION_MSG_REMOVE_ITEM = "AUCTION_MSG_REMOVE_ITEM";
        public const string AUCTION_MSG_REMOVE_ITEM_FREE = "AUCTION_MSG_REMOVE_ITEM_FREE";
        public const string TRADE_REMOVE_LOT_ERROR_MSG_TITLE = "TRADE_REMOVE_LOT_ERROR_MSG_TITLE";
        public const string TRADE_REMOVE_LOT_ERROR_MSG_TEXT = "TRADE_REMOVE_LOT_ERROR_MSG_TEXT";
        /// <summary>
        /// Ad prompts are split into shop and market keys, and only the market side has a cancel
        /// key.
        /// </summary>
        public const string TRADE_WATCH_AD_SHOP = "TRADE_WATCH_AD_SHOP";
        public const string TRADE_WATCH_AD_MARKET = "TRADE_WATCH_AD_MARKET";
        public const string TRADE_CANCEL_AD_MARKET = "TRADE_CANCEL_AD_MARKET";
        public const string INFO_BTN_MOVE_TO_SECTOR = "INFO_BTN_MOVE_TO_SECTOR";
        /// <summary>
        /// Here the value is INFO_BTN_GO_TO, shorter than the constant's name, so a text search for
        /// the constant's full name as a key finds nothing.
        /// </summary>
        public const string INFO_BTN_GO_TO_BUILDING = "INFO_BTN_GO_TO";
        /// <summary>
        /// Login and logout are separate keys rather than one text that changes with the state.
        /// </summary>
        public const string SETTINGS_SOCIAL_BTN_LOGIN = "SETTINGS_SOCIAL_BTN_LOGIN";
        public const string SETTINGS_SOCIAL_BTN_LOGOUT = "SETTINGS_SOCIAL_BTN_LOGOUT";
        public const string FREE_LABEL = "FREE_LABEL";
        public const string SHARED_BTN_UPGRADE = "SHARED_BTN_UPGRADE";
        /// <summary>
        /// The build and upgrade buttons each have an in-progress key next to the idle one.
        /// </summary>
        public const string QUESTS_BTN_UPGRADE_IN_PROGRESS = "QUESTS_BTN_UPGRADE_IN_PROGRESS";
        public const string QUESTS_BTN_BUILD = "QUESTS_BTN_BUILD";
        public const string QUESTS_BTN_BUILD_IN_PROGRESS = "QUESTS_BTN_BUILD_IN_PROGRESS";
        public const string QUESTS_BTN_GO_THERE = "QUESTS_BTN_GO_THERE";
        /// <summary>
        /// Quest keys come in pairs with matching stems ending in _TITLE and _DESCRIPTION.
        /// QUESTS_COLLECT_TAXES below ends its pair in _ABOUT instead.
        /// </summary>
        public const string QUESTS_AUCTION_SELL_TITLE = "QUESTS_AUCTION_SELL_TITLE";
        public const string QUESTS_AUCTION_SELL_DESCRIPTION = "QUESTS_AUCTION_SELL_DESCRIPTION";
        public const string QUESTS_AUCTION_PURCHASE_TITLE = "QUESTS_AUCTION_PURCHASE_TITLE";
        public const string QUESTS_AUCTION_PURCHASE_DESCRIPTION = "QUESTS_AUCTION_PURCHASE_DESCRIPTION";
        public const string QUESTS_COMPLETE_ORDER_TITLE = "QUESTS_COMPLETE_ORDER_TITLE";
        public const string QUESTS_COMPLETE_ORDER_DESCRIPTION = "QUESTS_COMPLETE_ORDER_DESCRIPTION";
        public const string QUESTS_PRODUCE_PRODUCT = "QUESTS_PRODUCE_PRODUCT";
        public const string QUESTS_COMPLETE_WIN_BURGERS_TITLE = "QUESTS_COMPLETE_WIN_BURGERS_TITLE";
        public const string QUESTS_COMPLETE_WIN_BURGERS_DESCRIPTION = "QUESTS_COMPLETE_WIN_BURGERS_DESCRIPTION";
        public const string QUESTS_COMPLETE_UPGRADE_POWER_STATION_TITLE = "QUESTS_COMPLETE_UPGRADE_POWER_STATION_TITLE";
        public const string QUESTS_COMPLETE_UPGRADE_POWER_STATION_DESCRIPTION = "QUESTS_COMPLETE_UPGRADE_POWER_STATION_DESCRIPTION";
        public const string TOOLTIP_UNLOCK_LABEL = "TOOLTIP_UNLOCK_LABEL";
        public const string MESSAGES_ITEM_BTN_GET = "MESSAGES_ITEM_BTN_GET";
        public const string MESSAGES_ITEM_GIFT_TITLE_NEW_GIFT = "MESSAGES_ITEM_GIFT_TITLE_NEW_GIFT";
        public const string MESSAGES_ITEM_HELP_TITLE_NEW_MESSAGE = "MESSAGES_ITEM_HELP_TITLE_NEW_MESSAGE";
        public const string MESSAGES_ITEM_SYSTEM_TITLE_SYSTEM_MESSAGE = "MESSAGES_ITEM_SYSTEM_TITLE_SYSTEM_MESSAGE";
        public const string MESSAGES_ITEM_GIFT_DESC = "MESSAGES_ITEM_GIFT_DESC";
        public const string MESSAGES_ITEM_HELP_DESC = "MESSAGES_ITEM_HELP_DESC";
        /// <summary>
        /// Upgrade panel tooltips use one key per upgrade effect: speed, crystal, slot, experience
        /// and money pool.
        /// </summary>
        public const string UPGRADEPANEL_TOOLTIP_SPEED = "UPGRADEPANEL_TOOLTIP_SPEED";
        public const string UPGRADEPANEL_TOOLTIP_CRYSTAL = "UPGRADEPANEL_TOOLTIP_CRYSTAL";
        public const string UPGRADEPANEL_TOOLTIP_SLOT = "UPGRADEPANEL_TOOLTIP_SLOT";
        public const string UPGRADEPANEL_TOOLTIP_EXP = "UPGRADEPANEL_TOOLTIP_EXP";
        public const string UPGRADEPANEL_TOOLTIP_INCREASE_MONEY_POOL = "UPGRADEPANEL_TOOLTIP_INCREASE_MONEY_POOL";
        /// <summary>
        /// There are two max-level tooltips: a generic one, and one for the city hall's upgrade
        /// cap.
        /// </summary>
        public const string UPGRADE_TOOLTIP_MAX_LVL = "UPGRADE_TOOLTIP_MAX_LVL";
        public const string UPGRADE_TOOLTIP_CITYHALL_MAX_UPGRADES_REACHED = "UPGRADE_TOOLTIP_CITYHALL_MAX_UPGRADES_REACHED";
        /// <summary>
        /// The key has no {0}, so the building name and level cannot be carried by the key and can
        /// only come from the translated text.
        /// </summary>
        public const string UPGRADE_PANEL_BUILDING_NAME_WITH_LEVEL = "UPGRADE_PANEL_BUILDING_NAME_WITH_LEVEL";
        public const string UPGRADE_PANEL_POWER_STATION_DSCR = "UPGRADE_PANEL_POWER_STATION_DSCR";
        /// <summary>
        /// FX popup messages are one key each for a finished quest, a finished order desk order and
        /// an earned achievement.
        /// </summary>
        public const string FXPOPUP_MSG_QUEST_FINISHED = "FXPOPUP_MSG_QUEST_FINISHED";
        public const string FXPOPUP_MSG_ORDERDESK_FINISHED = "FXPOPUP_MSG_ORDERDESK_FINISHED";
        public const string FXPOPUP_MSG_ACHIEVEMENT_EARNED = "FXPOPUP_MSG_ACHIEVEMENT_EARNED";
        public const string SHARED_BTN_REPAIR = "SHARED_BTN_REPAIR";
        /// <summary>
        /// Quest panel labels are one key per quest group: industrial, farm and city.
        /// </summary>
        public const string QUESTS_LABEL_INDUSTRIAL_QUESTS = "QUESTS_LABEL_INDUSTRIAL_QUESTS";
        public const string QUESTS_LABEL_FARM_QUESTS = "QUESTS_LABEL_FARM_QUESTS";
        public const string QUESTS_LABEL_CITY_QUESTS = "QUESTS_LABEL_CITY_QUESTS";

        // GOALKEEPER
        public const string QUESTS_LABEL_UNLOCK_NEXT_LVL = "QUESTS_LABEL_UNLOCK_NEXT_LVL";
        public const string QUESTS_LABEL_NEW_QUEST_SOON = "QUESTS_LABEL_NEW_QUEST_SOON";
        public const string QUESTS_COLLECT_TAXES_TITLE = "QUESTS_COLLECT_TAXES_TITLE";
        public const string QUESTS_COLLECT_TAXES_ABOUT = "QUESTS_COLLECT_TAXES_ABOUT";

        /// <summary>
        /// The social login quest keys follow the same _TITLE/_DESCRIPTION pairing as the quest
        /// keys above.
        /// </summary>
        public const string QUESTS_SOCIAL_LOGIN_TITLE = "QUESTS_SOCIAL_LOGIN_TITLE";
        public const string QUESTS_SOCIAL_LOGIN_DESCRIPTION = "QUESTS_SOCIAL_LOGIN_DESCRIPTION";

        // CROP/FERTILIZE
        public const string FERTILIZE_TOOLTIP_TEXT = "FERTILIZE_TOOLTIP_TEXT";
        public const string CROP_TOOLTIP_TEXT = "CROP_TOOLTIP_TEXT";

        // SHARED TOOLTIP
        public const string SHARED_TOOLTIP_DESC_ORDERDESK = "SHARED_TOOLTIP_DESC_ORDERDESK";
        /// <summary>
        /// Tooltip descriptions are one key per source. The order desk has plain, heavy and farm
        /// variants as separate keys.
        /// </summary>
        public const string SHARED_TOOLTIP_DESC_CINEMA = "SHARED_TOOLTIP_DESC_CINEMA";
        public const string SHARED_TOOLTIP_DESC_TRADE = "SHARED_TOOLTIP_DESC_TRADE";
        public const string SHARED_TOOLTIP_GET_FROM = "SHARED_TOOLTIP_GET_FROM";
        public const string SHARED_TOOLTIP_DESC_ORDERDESK_HEAVY = "SHARED_TOOLTIP_DESC_ORDERDESK_HEAVY";
        public const string SHARED_TOOLTIP_DESC_ORDERDESK_FARM = "SHARED_TOOLTIP_DESC_ORDERDESK_FARM";
        public const string NONPLAYABLEBUILD_COMING_SOON = "NONPLAYABLEBUILD_COMING_SOON";

        // BUILDING HINTS
        public const string BUILDING_HINT_WAREHOUSE_FULL = "BUILDING_HINT_WAREHOUSE_FULL";
        /// <summary>
        /// Building hints are fixed keys, unlike GAMEPLAY_HINT, which is chosen by the HintType
        /// number.
        /// </summary>
        public const string BUILDING_HINT_REPEAR_HQ = "BUILDING_HINT_REPEAR_HQ";

        // DROPDOWN LIST
        public const string DROPDOWNLIST_ELEMENT_NOT_CHOSEN_LABEL = "DROPDOWNLIST_ELEMENT_NOT_CHOSEN_LABEL";

        // HService
        public const string HUD_LABEL_BURGERS = "HUD_LABEL_BURGERS";
        public const string ACHIEVEMENTS_LABEL_ACHIEVEMENTS = "ACHIEVEMENTS_LABEL_ACHIEVEMENTS";
        /// <summary>
        /// COUNTRY_NAME_BY_ID ends in an underscore and has no placeholder, so it is a prefix: it
        /// forms a full key only once something is appended, e.g. an id of 3 would give
        /// COUNTRY_NAME_BY_ID_3.
        /// </summary>
        public const string COUNTRY_NAME_BY_ID = "COUNTRY_NAME_BY_ID_";

        /// <summary>
        /// AGRO_FULL and AGRO_EMPTY are one key per state.
        /// </summary>
        public const string AGRO_FULL = "AGRO_FULL";
        public const string AGRO_EMPTY = "AGRO_EMPTY";

        // POPUPS
        public const string SHARED_BTN_OK = "SHARED_BTN_OK";
        /// <summary>
        /// Generic button captions shared by popups, so changing one of these values changes the
        /// caption everywhere it is used.
        /// </summary>
        public const string SHARED_BTN_CANCEL = "SHARED_BTN_CANCEL";
        public const string SHARED_BTN_YES = "SHARED_BTN_YES";
        public const string SHARED_BTN_NO = "SHARED_BTN_NO";
        public const string SHARED_BTN_SEND = "SHARED_BTN_SEND";

        public const string SHARED_TOOLTIP_LABEL_NANO_COINS = "SHARED_TOOLTIP_LABEL_NANO_COINS";
        public const string SHARED_TOOLTIP_LABEL_NANO_PREM = "SHARED_TOOLTIP_LABEL_NANO_PREM";

        /// <summary>
        /// The order desk popup keys are a title and a confirmation message for sending a truck.
        /// </summary>
        public const string ORDERDESK_POPUP_LABEL_CONFIRM = "ORDERDESK_POPUP_LABEL_CONFIRM";
        public const string ORDERDESK_POPUP_MESSAGE_SEND_TRUCK = "ORDERDESK_POPUP_MESSAGE_SEND_TRUCK";

        /// <summary>
        /// The dual connection popup has its own reload button key in addition to its title and
        /// message.
        /// </summary>
        public const string DUALCONNPOPUP_LABEL_DUAL_CONNECTION = "DUALCONNPOPUP_LABEL_DUAL_CONNECTION";
        public const string DUALCONNPOPUP_MSG_DUAL_CONNECTION = "DUALCONNPOPUP_MSG_DUAL_CONNECTION";
        public const string DUALCONNPOPUP_BTN_RELOAD_GAME = "DUALCONNPOPUP_BTN_RELOAD_GAME";

        public const string FRIEND_LABEL_GIFT_SENDED_DONE = "FRIEND_LABEL_GIFT_SENDED_DONE";
        public const string FRIEND_MSG_GIFT_SENDED_DONE = "FRIEND_MSG_GIFT_SENDED_DONE";
        public const string FRIEND_LABEL_GIFT_SEND_ERROR = "FRIEND_LABEL_GIFT_SEND_ERROR";
        public const string FRIEND_MSG_GIFT_SEND_ERROR = "FRIEND_MSG_GIFT_SEND_ERROR";

        public const string ASKHELPFAILED_LABEL_ASK_FOR_HELP_FAIL = "ASKHELPFAILED_LABEL_ASK_FOR_HELP_FAIL";
        public const string ASKHELPFAILED_MSG_ALREADY_ASKED_FOR_HELP = "ASKHELPFAILED_MSG_ALREADY_ASKED_FOR_HELP";

        /// <summary>
        /// The full-warehouse popup has two messages: one asks to raise the capacity, the other is
        /// for a capacity already at its maximum.
        /// </summary>
        public const string FULLWHPOPUP_LABEL_FULL_WAREHOUSE = "FULLWHPOPUP_LABEL_FULL_WAREHOUSE";
        public const string FULLWHPOPUP_MSG_ASK_INCREASE_WAREHOUSE_CAPACITY = "FULLWHPOPUP_MSG_ASK_INCREASE_WAREHOUSE_CAPACITY";
        public const string FULLWHPOPUP_MSG_MAX_CAPACITY = "FULLWHPOPUP_MSG_MAX_CAPACITY";

        public const string POPUP_TITLE_DELETE_ORDER = "POPUP_TITLE_DELETE_ORDER";
        public const string POPUP_MSG_ARE_YOU_SURE = "POPUP_MSG_ARE_YOU_SURE";

        /// <summary>
        /// Each popup from here to the quit-game popup uses a LABEL key for its title and a MSG key
        /// for its body.
        /// </summary>
        public const string NOCONNECTIONPOPUP_LABEL_NO_CONNECTION = "NOCONNECTIONPOPUP_LABEL_NO_CONNECTION";
        public const string NOCONNECTIONPOPUP_MSG_NO_CONNECTION = "NOCONNECTIONPOPUP_MSG_NO_CONNECTION";

        public const string ERRORRESTARTPOPUP_LABEL_ERROR = "ERRORRESTARTPOPUP_LABEL_ERROR";
        public const string ERRORRESTARTPOPUP_MSG_RESTART_GAME = "ERRORRESTARTPOPUP_MSG_RESTART_GAME";

        public const string TECHWORKSPOPUP_LABEL_MAINTENANCE = "TECHWORKSPOPUP_LABEL_MAINTENANCE";
        public const string TECHWORKSPOPUP_MSG_TRY_AGAIN_LATER = "TECHWORKSPOPUP_MSG_TRY_AGAIN_LATER";

        public const string GAMECENTERPOPUP_LABEL_GAME_CENTER = "GAMECENTERPOPUP_LABEL_GAME_CENTER";
        public const string GAMECENTERPOPUP_MSG_CHANGE_ACCOUNT = "GAMECENTERPOPUP_MSG_CHANGE_ACCOUNT";

        public const string QUITGAMEPOPUP_LABEL_QUIT_GAME = "QUITGAMEPOPUP_LABEL_QUIT_GAME";
        public const string QUITGAMEPOPUP_MSG_REALLY_WANT_QUIT = "QUITGAMEPOPUP_MSG_REALLY_WANT_QUIT";

        public const string BUYPOPUP_LABEL_CONFIRM = "BUYPOPUP_LABEL_CONFIRM";
        public const string BUYERRORPOPUP_LABEL_SHOPPING_SYSTEM = "BUYERRORPOPUP_LABEL_SHOPPING_SYSTEM";
        public const string BUYERRORPOPUP_MSG_PRODUCT_UNAVAILABLE = "BUYERRORPOPUP_MSG_PRODUCT_UNAVAILABLE";

        public const string NOTENOUGHRES_NOT_ENOUGH_RESOURCES = "NOTENOUGHRES_NOT_ENOUGH_RESOURCES";

        public const string NOTENOUGHGEMSPOPUP_MSG_COMPLETE_MORE_QUESTS = "NOTENOUGHGEMSPOPUP_MSG_COMPLETE_MORE_QUESTS";

        /// <summary>
        /// Account binding keys come in TITLE/TEXT pairs for three cases: keep current and log out,
        /// lost another, and lost current.
        /// </summary>
        public const string ACCOUNTBINDING_KEEP_CURRENT_LOGOUT_TITLE = "ACCOUNTBINDING_KEEP_CURRENT_LOGOUT_TITLE";
        public const string ACCOUNTBINDING_KEEP_CURRENT_LOGOUT_TEXT = "ACCOUNTBINDING_KEEP_CURRENT_LOGOUT_TEXT";
        public const string ACCOUNTBINDING_LOST_ANOTHER_TITLE = "ACCOUNTBINDING_LOST_ANOTHER_TITLE";
        public const string ACCOUNTBINDING_LOST_ANOTHER_TEXT = "ACCOUNTBINDING_LOST_ANOTHER_TEXT";
        public const string ACCOUNTBINDING_LOST_CURRENT_TITLE = "ACCOUNTBINDING_LOST_CURRENT_TITLE";
        public const string ACCOUNTBINDING_LOST_CURRENT_TEXT = "ACCOUNTBINDING_LOST_CURRENT_TEXT";

        public const string LOGOUTPOPUP_LABEL_SORRY_MAYOR = "LOGOUTPOPUP_LABEL_SORRY_MAYOR";
        public const string LOGOUTPOPUP_MSG_CHANGE_ACCOUNT = "LOGOUTPOPUP_MSG_CHANGE_ACCOUNT";

        public const string ACCOUNTBINDING_SUCCESS_LABEL = "ACCOUNTBINDING_SUCCESS_LABEL";
        public const string ACCOUNTBINDING_SUCCESS_TEXT = "ACCOUNTBINDING_SUCCESS_TEXT";

        public const string CHANGEACCOUNT_CITY_LEVEL = "CHANGEACCOUNT_CITY_LEVEL";

        public const string AMAZONCARDPOPUP_MSG_PURCHASE_SUCCESS = "AMAZONCARDPOPUP_MSG_PURCHASE_SUCCESS";

        public const string VIDEOREWARDPOPUP_LABEL_CLAIM_YOUR_REWARD = "VIDEOREWARDPOPUP_LABEL_CLAIM_YOUR_REWARD";
        public const string VIDEOREWARDPOPUP_BTN_CLAIM = "VIDEOREWARDPOPUP_BTN_CLAIM";

        public const string UPGRADEPOPUP_LABEL_UPDATE_AVAILABLE = "UPGRADEPOPUP_LABEL_UPDATE_AVAILABLE";
        public const string UPGRADEPOPUP_BTN_UPDATE = "UPGRADEPOPUP_BTN_UPDATE";
        public const string UPGRADEPOPUP_TEXT_DESCRIPTION = "UPGRADEPOPUP_TEXT_DESCRIPTION";

        // Server Errors
        public const string SERVERERROR_TEXT_POPUP = "SERVERERROR_TEXT_POPUP";
        /// <summary>
        /// Server error keys mix several prefixes. The group covers connection, money, building
        /// placement, bank maintenance, billing and changed lots.
        /// </summary>
        public const string POORCONNECTION_LABEL_ERROR = "POORCONNECTION_LABEL_ERROR";
        public const string POORCONNECTION_MSG_RESTART_GAME = "POORCONNECTION_MSG_RESTART_GAME";
        public const string SERVERERROR_NO_MONEY = "SERVERERROR_NO_MONEY";
        public const string SERVERERROR_CANTPLACEBUILDING = "SERVERERROR_CANTPLACEBUILDING";
        public const string BANK_MSG_TECH_MAINTENANCE = "BANK_MSG_TECH_MAINTENANCE";
        public const string BANK_HEAD_TECH_MAINTENANCE = "BANK_HEAD_TECH_MAINTENANCE";
        /// <summary>
        /// Billing errors have separate title and message keys for a failed payment and for
        /// unsupported billing, plus a support button key.
        /// </summary>
        public const string BILLINGERRORPOPUP_LABEL_BILLING_ERROR = "BILLINGERRORPOPUP_LABEL_BILLING_ERROR";
        public const string BILLINGERRORPOPUP_MSG_BILLING_ERROR = "BILLINGERRORPOPUP_MSG_BILLING_ERROR";
        public const string BILLINGERRORPOPUP_BTN_SUPPORT = "BILLINGERRORPOPUP_BTN_SUPPORT";
        public const string BILLINGERRORPOPUP_LABEL_BILLING_NOTSUPPORTED = "BILLINGERRORPOPUP_LABEL_BILLING_NOTSUPPORTED";
        public const string BILLINGERRORPOPUP_MSG_BILLING_NOTSUPPORTED = "BILLINGERRORPOPUP_MSG_BILLING_NOTSUPPORTED";
        public const string SERVERERROR_LOTWASCHANGED = "SERVERERROR_LOTWASCHANGED";
        /// <summary>
        /// Upgrade reward and upgrade error keys also sit in this error group.
        /// </summary>
        public const string UPGRADE_REWARD_NEW_SLOT_LABEL = "UPGRADE_REWARD_NEW_SLOT_LABEL";
        public const string UPGRADE_MSG_ERROR = "UPGRADE_MSG_ERROR";
        public const string UPGRADE_LABEL_ERROR = "UPGRADE_LABEL_ERROR";
        public const string FINISHPRODPOPUP_MSG_FIRST_FINISH_PRODUCTION = "FINISHPRODPOPUP_MSG_FIRST_FINISH_PRODUCTION";

        // Soft Tutorial
        #region Sector 1 (WH+HQ+IndustrialSector)
        public const string SOFT_TUTORIAL_REPLIC_LETS_REPAIR_CASINO = "SOFT_TUTORIAL_REPLIC_LETS_REPAIR_CASINO";
        /// <summary>
        /// Soft tutorial replicas are grouped by sector in regions. #region only folds text in the
        /// editor and has no effect on the compiled class.
        /// </summary>
        public const string SOFT_TUTORIAL_REPLIC_I_KNEW_THAT_YOU_QUALIFIED = "SOFT_TUTORIAL_REPLIC_I_KNEW_THAT_YOU_QUALIFIED";
        public const string SOFT_TUTORIAL_REPLIC_AT_ANY_TIME_YOU_CAN_CONVERT = "SOFT_TUTORIAL_REPLIC_AT_ANY_TIME_YOU_CAN_CONVERT";
        public const string SOFT_TUTORIAL_REPLIC_CITIZENS_LACK_ELECTRICITY = "SOFT_TUTORIAL_REPLIC_CITIZENS_LACK_ELECTRICITY";
        public const string SOFT_TUTORIAL_REPLIC_WE_NEED_BATTERIES = "SOFT_TUTORIAL_REPLIC_WE_NEED_BATTERIES";
        public const string SOFT_TUTORIAL_REPLIC_DONT_WORRY_ILL_HELP_YOU = "SOFT_TUTORIAL_REPLIC_DONT_WORRY_ILL_HELP_YOU";
        public const string SOFT_TUTORIAL_REPLIC_LETS_TRADE_FOR_BATTERY = "SOFT_TUTORIAL_REPLIC_LETS_TRADE_FOR_BATTERY";
        public const string SOFT_TUTORIAL_REPLIC_EACH_UPGRADE_ALLOWS_MORE_RESIDENTALS = "SOFT_TUTORIAL_REPLIC_EACH_UPGRADE_ALLOWS_MORE_RESIDENTALS";
        public const string SOFT_TUTORIAL_REPLIC_NOT_ENOUGH_SPACE_TO_CONSTRUCT = "SOFT_TUTORIAL_REPLIC_NOT_ENOUGH_SPACE_TO_CONSTRUCT";
        public const string SOFT_TUTORIAL_REPLIC_WE_DONT_HAVE_AXES = "SOFT_TUTORIAL_REPLIC_WE_DONT_HAVE_AXES";
        public const string SOFT_TUTORIAL_REPLIC_WE_NEED_TO_COMPLETE_STEPS = "SOFT_TUTORIAL_REPLIC_WE_NEED_TO_COMPLETE_STEPS";
        public const string SOFT_TUTORIAL_REPLIC_COMPLETE_TRADE_FOR_AXES = "SOFT_TUTORIAL_REPLIC_COMPLETE_TRADE_FOR_AXES";
        #endregion
        #region Sector 2 (ResidentalSectorFarm)
        public const string SOFT_TUTORIAL_REPLIC_WE_NEED_BREAD = "SOFT_TUTORIAL_REPLIC_WE_NEED_BREAD";
        public const string SOFT_TUTORIAL_REPLIC_HI_I_AM_TOM = "SOFT_TUTORIAL_REPLIC_HI_I_AM_TOM";
        public const string SOFT_TUTORIAL_REPLIC_PLANTING_CROPS = "SOFT_TUTORIAL_REPLIC_PLANTING_CROPS";
        public const string SOFT_TUTORIAL_REPLIC_WELL_DONE_FARM = "SOFT_TUTORIAL_REPLIC_WELL_DONE_FARM";
        #endregion
        #region Other levels
        /// <summary>
        /// These replicas put the level number in the fixed key rather than in a {0} slot, so
        /// another level would need its own constants.
        /// </summary>
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_NOT_ENOUGH_SPACE = "SOFT_TUTORIAL_REPLIC_LEVEL_4_NOT_ENOUGH_SPACE";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_NOT_ENOUGH_RESOURCES = "SOFT_TUTORIAL_REPLIC_LEVEL_4_NOT_ENOUGH_RESOURCES";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_LETS_GET_RESOURCES = "SOFT_TUTORIAL_REPLIC_LEVEL_4_LETS_GET_RESOURCES";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_LETS_DO_FIRST_STEP = "SOFT_TUTORIAL_REPLIC_LEVEL_4_LETS_DO_FIRST_STEP";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_COMPLETE_CITY_ORDER = "SOFT_TUTORIAL_REPLIC_LEVEL_4_COMPLETE_CITY_ORDER";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_NEED_BREAD = "SOFT_TUTORIAL_REPLIC_LEVEL_4_NEED_BREAD";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_FARM_QUESTS_INTRO = "SOFT_TUTORIAL_REPLIC_LEVEL_4_FARM_QUESTS_INTRO";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_PLANTING_CROPS = "SOFT_TUTORIAL_REPLIC_LEVEL_4_PLANTING_CROPS";
        public const string SOFT_TUTORIAL_REPLIC_LEVEL_4_REWARD = "SOFT_TUTORIAL_REPLIC_LEVEL_4_REWARD";
        #endregion

        // Tutorial
        public const string TUTORIAL_REPLIC_HELLO = "TUTORIAL_REPLIC_HELLO";
        /// <summary>
        /// Main tutorial replicas. Nothing in this class ties them to an order of display.
        /// </summary>
        public const string TUTORIAL_REPLIC_BUILDING_ROADS = "TUTORIAL_REPLIC_BUILDING_ROADS";
        public const string TUTORIAL_REPLIC_JUST_DRAW_ROAD = "TUTORIAL_REPLIC_JUST_DRAW_ROAD";
        public const string TUTORIAL_REPLIC_MOVE_WAREHOUSE = "TUTORIAL_REPLIC_MOVE_WAREHOUSE";
        public const string TUTORIAL_REPLIC_CONSTRUCT_RESIDENTAL = "TUTORIAL_REPLIC_CONSTRUCT_RESIDENTAL";
        public const string TUTORIAL_REPLIC_PLACE_DWELLING_TO_MARKED_ZONE = "TUTORIAL_REPLIC_PLACE_DWELLING_TO_MARKED_ZONE";
        public const string TUTORIAL_REPLIC_TAP_ON_THE_BUILDING = "TUTORIAL_REPLIC_TAP_ON_THE_BUILDING";
        public const string TUTORIAL_REPLIC_LETS_BUILD_ANOTHER_ONE = "TUTORIAL_REPLIC_LETS_BUILD_ANOTHER_ONE";
        public const string TUTORIAL_REPLIC_PLACE_DUPLEX = "TUTORIAL_REPLIC_PLACE_DUPLEX";
        public const string TUTORIAL_REPLIC_NOT_ENOUGH_RESOURCES = "TUTORIAL_REPLIC_NOT_ENOUGH_RESOURCES";
        public const string TUTORIAL_REPLIC_HELLO_INDUSTRIAL = "TUTORIAL_REPLIC_HELLO_INDUSTRIAL";
        public const string TUTORIAL_REPLIC_TAP_ON_MINE = "TUTORIAL_REPLIC_TAP_ON_MINE";
        public const string TUTORIAL_REPLIC_DRAG_PRODUCT_TO_MINE = "TUTORIAL_REPLIC_DRAG_PRODUCT_TO_MINE";
        public const string TUTORIAL_REPLIC_COLLECT_IRON = "TUTORIAL_REPLIC_COLLECT_IRON";
        public const string TUTORIAL_REPLIC_YOU_COLECTED_ALL = "TUTORIAL_REPLIC_YOU_COLECTED_ALL";
        public const string TUTORIAL_REPLIC_SUPERB = "TUTORIAL_REPLIC_SUPERB";
        public const string TUTORIAL_REPLIC_TAP_ON_MY_CHARACTER = "TUTORIAL_REPLIC_TAP_ON_MY_CHARACTER";
        public const string TUTORIAL_REPLIC_EARN_XP_AND_NANO_GOLD = "TUTORIAL_REPLIC_EARN_XP_AND_NANO_GOLD";
        public const string TUTORIAL_REPLIC_THIS_BUILDING_ISNT_COVERED = "TUTORIAL_REPLIC_THIS_BUILDING_ISNT_COVERED";
        public const string TUTORIAL_REPLIC_WELL_DONE_CITIZENS_GENERATED_TAXES = "TUTORIAL_REPLIC_WELL_DONE_CITIZENS_GENERATED_TAXES";
        public const string TUTORIAL_REPLIC_FIRST_GOAL_COMPLETED = "TUTORIAL_REPLIC_FIRST_GOAL_COMPLETED";
        public const string TUTORIAL_REPLIC_GREAT_GO_SECOND_GOAL = "TUTORIAL_REPLIC_GREAT_GO_SECOND_GOAL";
        public const string TUTORIAL_REPLIC_WE_NEED_SOME_PRODUCTS = "TUTORIAL_REPLIC_WE_NEED_SOME_PRODUCTS";
        public const string TUTORIAL_REPLIC_HELLO_SAM = "TUTORIAL_REPLIC_HELLO_SAM";
        public const string TUTORIAL_REPLIC_WITH_MY_PLEASURE = "TUTORIAL_REPLIC_WITH_MY_PLEASURE";
        public const string TUTORIAL_REPLIC_HERE_ARE_INDUSTRIAL_GOALS = "TUTORIAL_REPLIC_HERE_ARE_INDUSTRIAL_GOALS";
        public const string TUTORIAL_REPLIC_FACTORIES_NEED_ELECTRICITY = "TUTORIAL_REPLIC_FACTORIES_NEED_ELECTRICITY";
        public const string TUTORIAL_REPLIC_CRAFT_A_METAL_BAR = "TUTORIAL_REPLIC_CRAFT_A_METAL_BAR";
        public const string TUTORIAL_REPLIC_NOW_CRAFT_COPER_AND_IRON = "TUTORIAL_REPLIC_NOW_CRAFT_COPER_AND_IRON";
        public const string TUTORIAL_REPLIC_YOU_GOT_IT_LETS_UPGRADE = "TUTORIAL_REPLIC_YOU_GOT_IT_LETS_UPGRADE";
        public const string TUTORIAL_REPLIC_SUPERBER = "TUTORIAL_REPLIC_SUPERBER";
        public const string TUTORIAL_REPLIC_GREAT_JOB = "TUTORIAL_REPLIC_GREAT_JOB";
        public const string TUTORIAL_REPLIC_WE_NEED_OTHER_PRODUCTS = "TUTORIAL_REPLIC_WE_NEED_OTHER_PRODUCTS";
        public const string TUTORIAL_REPLIC_I_AM_ALWAYS_HERE = "TUTORIAL_REPLIC_I_AM_ALWAYS_HERE";
        public const string TUTORIAL_REPLIC_DONT_FORGET_ABOUT_INDUSTRIAL = "TUTORIAL_REPLIC_DONT_FORGET_ABOUT_INDUSTRIAL";
        public const string TUTORIAL_REPLIC_YOU_HAVE_ALL = "TUTORIAL_REPLIC_YOU_HAVE_ALL";
        public const string TUTORIAL_REPLIC_CONGRATS_FINISH = "TUTORIAL_REPLIC_CONGRATS_FINISH";

        // Restaurant
        public const string Restaurant = "RESTAURANT";
        /// <summary>
        /// Restaurant constants use PascalCase names while their values stay in upper snake case,
        /// so here the value is not the name: RestaurantChallenge maps to RESTAURANT_CHALLENGE.
        /// </summary>
        public const string RestaurantChallenge = "RESTAURANT_CHALLENGE";
        public const string RestaurantChallengeAbout = "RESTAURANT_CHALLENGE_ABOUT";
        public const string RestaurantPrize = "RESTAURANT_PRIZE";
        public const string RestaurantBet = "RESTAURANT_BET";
        public const string RestaurantOpponentSearching = "RESTAURANT_OPPONENT_SEARCHING";
        public const string RestaurantSearching = "RESTAURANT_SEARCHING";
        public const string RestaurantPlayer = "RESTAURANT_PLAYER";
        public const string RestaurantOpponentsProgress = "RESTAURANT_OPPONENTS_PROGRESS";
        public const string RestaurantLeaveGame = "RESTAURANT_LEAVE_GAME";
        public const string RestaurantWinner = "RESTAURANT_WINNER";
        public const string RestaurantReplay = "RESTAURANT_REPLAY";
        public const string RestaurantScore = "RESTAURANT_SCORE";
        public const string RestaurantYouWon = "RESTAURANT_YOU_WON";
        public const string RestaurantTryAgain = "RESTAURANT_TRY_AGAIN";

        // Casino
        public const string CASINO_PANEL_ARROW_NEXT_SPIN = "CASINO_PANEL_ARROW_NEXT_SPIN";
        /// <summary>
        /// Casino panel arrow labels are one key for the next spin and one for the prize.
        /// </summary>
        public const string CASINO_PANEL_ARROW_YOUR_PRIZE = "CASINO_PANEL_ARROW_YOUR_PRIZE";

        // PowerStation
        public const string POWER_STATION_HINT_MAX_LEVEL_REACHED = "POWER_STATION_HINT_MAX_LEVEL_REACHED";

        // MapObjects
        public const string HINT_UNLOCK_SUBSECTOR_FIRST = "HINT_UNLOCK_SUBSECTOR_FIRST";

        #endregion

        #region : Localizations Generators :

        /// <summary>
        /// Returns the ready-to-show text for a hint. It looks up the template for the hint's type
        /// and, for the hint types listed in the switch, formats it with the name of a map object
        /// taken from mapObjectsData. The other hint types return the template as fetched.
        /// </summary>
        public static string GetStringForHint(IHint hint, IMapObjectsData mapObjectsData)
        {
            // Builds the key by formatting GAMEPLAY_HINT with the HintType's integer value and
            // fetches the localized text in the same step, e.g. a type with value 9 looks up
            // GAMEPLAY_HINT_9. The int cast makes the key use the number, since string.Format on
            // the bare enum would write the member's name.
            var hintCode = Singleton<LocalizationMLS>.Instance.GetText(string.Format(GAMEPLAY_HINT, (int)hint.HintType), false);

            // Seven hint types share the one branch that fills {0} with a building name. Every
            // other type takes the default branch, so its template is returned with no formatting
            // at all.
            switch (hint.HintType)
            {
                // the hints that HintsSystem gives a trouble building
                case HintType.ShouldConnectBuildingToMainRoad:
                case HintType.CollectProductPlease:
                case HintType.WeAreReadyToStartProduction:
                case HintType.YouNeedElectricity:
                case HintType.YouAreReadyToCompleteOrder:
                case HintType.ClaimRewardForAchievement:
                case HintType.IncreaseWarehouse:
                    // Find takes the first map object whose ObjectTypeID equals the hint's
                    // TroubleBuildingTypeID, so with several objects of that type the first one
                    // supplies the name. The next line reads Name with no null check, so the map
                    // data must contain a matching object.
                    var trouble = mapObjectsData.MapObjects.Find(o => o.ObjectTypeID == hint.TroubleBuildingTypeID);

                    // string.Format puts the name into {0}. A template with no placeholder simply
                    // ignores the name, while a template that refers to {1} or higher makes
                    // string.Format throw FormatException.
                    return string.Format(hintCode, trouble.Name);

                default:
                    // The text goes back unformatted, so any braces in these templates reach the
                    // caller as they are.
                    return hintCode;
            }
        }

        /// <summary>
        /// Gives the key for a map object type from the enum's numeric value, so renaming enum
        /// members leaves keys unchanged while renumbering them changes the keys.
        /// </summary>
        public static string GetMapObjectTypeKey(MapObjectintTypes type)
        {
            // For a type whose value is 3 this yields MAP_OBJECT_TYPE_3.
            return string.Format(Objects.MAP_OBJECT_TYPE, (int)type);
        }

        /// <summary>
        /// Formats the BUILDING pattern with the id's Value, e.g. a Value of 12 gives
        /// OBJECT_BUILDING_12. string.Format uses Value's string form, so the key follows however
        /// that type prints.
        /// </summary>
        public static string GetBuildingKey(Id<IMapObjectType> type)
        {
            return string.Format(Objects.BUILDING, type.Value);
        }

        /// <summary>
        /// Same scheme for products. A Value of 7 gives OBJECT_PRODUCT_7. The matching description
        /// key uses PRODUCT_DSCR, which this helper does not build.
        /// </summary>
        public static string GetProductKey(Id<Product> productType)
        {
            return string.Format(Objects.PRODUCT, productType.Value);
        }

        /// <summary>
        /// The sector key uses BUSINESS_SECTOR_TYPE, which has no OBJECT_ prefix, so a Value of 2
        /// gives BUSINESS_SECTOR_TYPE_2.
        /// </summary>
        public static string GetSectorTypeKey(Id<IBusinessSector> sectorId)
        {
            return string.Format(Objects.BUSINESS_SECTOR_TYPE, sectorId.Value);
        }

        /// <summary>
        /// The quest key from the QUEST pattern, e.g. a Value of 5 gives OBJECT_QUEST_5. The
        /// description and completion keys share the same number under their own patterns.
        /// </summary>
        public static string GetQuestKey(Id<IQuest> questId)
        {
            return string.Format(Objects.QUEST, questId.Value);
        }

        #endregion

        #region : Object Namings & LocaliztionKeys :

        /// <summary>
        /// Format patterns for object names and descriptions, reached as
        /// LocalizationKeyConstants.Objects and filled with string.Format. Most take one number in
        /// {0}. PUSHNOTIFICATION_LOCKEY and CONDTITION_DSCR_ALT take two.
        /// </summary>
        public static class Objects
        {
            /// <summary>
            /// Each name pattern has a description pattern that inserts DSCR_ before the number,
            /// e.g. 7 gives OBJECT_PRODUCT_7 and OBJECT_PRODUCT_DSCR_7.
            /// </summary>
            public const string PRODUCT = "OBJECT_PRODUCT_{0}";
            public const string PRODUCT_DSCR = "OBJECT_PRODUCT_DSCR_{0}";
            public const string BUILDING = "OBJECT_BUILDING_{0}";
            public const string BUILDING_DSCR = "OBJECT_BUILDING_DSCR_{0}";
            public const string QUEST = "OBJECT_QUEST_{0}";
            public const string QUEST_DSCR = "OBJECT_QUEST_DSCR_{0}";
            /// <summary>
            /// The quest completion message uses the same number as the quest, e.g. 5 gives
            /// OBJECT_QUEST_MSG_ON_COMPLETE_5.
            /// </summary>
            public const string QUEST_MSG_ON_COMPLETE = "OBJECT_QUEST_MSG_ON_COMPLETE_{0}";
            public const string ACHIEVEMENT = "OBJECT_ACHIEVEMENT_{0}";
            public const string ACHIEVEMENT_DSCR = "OBJECT_ACHIEVEMENT_DSCR_{0}";
            public const string PUSHNOTIFICATION_TITLE = "OBJECT_PUSHNOTIFICATION_TITLE_{0}";
            /// <summary>
            /// This pattern needs two arguments, with {0} in the middle and {1} at the end, so
            /// formatting with 2 and 5 gives OBJECT_PUSHNOTIFICATION_2_LOCKEY_5. Passing only one
            /// argument makes string.Format throw FormatException.
            /// </summary>
            public const string PUSHNOTIFICATION_LOCKEY = "OBJECT_PUSHNOTIFICATION_{0}_LOCKEY_{1}";
            public const string CONDTITION_DSCR = "OBJECT_CONDITION_DSCR_{0}";
            /// <summary>
            /// The constant names read CONDTITION, but the values read CONDITION, and the values
            /// are what gets looked up. The ALT form adds a second number: 4 and 1 give
            /// OBJECT_CONDITION_DSCR_4_1, next to OBJECT_CONDITION_DSCR_4 from the single form.
            /// </summary>
            public const string CONDTITION_DSCR_ALT = "OBJECT_CONDITION_DSCR_{0}_{1}";
            /// <summary>
            /// GetMapObjectTypeKey fills this pattern with the enum's integer value.
            /// </summary>
            public const string MAP_OBJECT_TYPE = "MAP_OBJECT_TYPE_{0}";
            /// <summary>
            /// GetSectorTypeKey fills this pattern. Unlike the patterns above, it has no OBJECT_
            /// prefix.
            /// </summary>
            public const string BUSINESS_SECTOR_TYPE = "BUSINESS_SECTOR_TYPE_{0}";
        }

        #endregion
    }
}

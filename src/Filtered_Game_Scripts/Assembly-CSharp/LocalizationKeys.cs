/// <summary>
/// Holds localization key constants. GetTimeLocalizeClass builds a TimeValuesString by reading
/// seven TIME_ keys from LocalizationMLS at call time, so calling it again after a language change
/// picks up the current texts.
/// </summary>
public class LocalizationKeys
{
    public const string StartTurnMessage = "START_TURN";
    public const string BestWordLabel = "BEST_WORD";
    public const string MainScreenFun = "MAIN_SCREEN_FUN";
    private const string TimeKey = "TIME_";
    public const string WORLDS_RES = "WORLDS_RES";
    public const string DISPLAY_HINT = "DISPLAY_HINT";
    
    public static Utility.TimeValuesString GetTimeLocalizeClass()
    {
        var time = new Utility.TimeValuesString();

        time.None = LocalizationMLS.Instance.GetText("TIME_NONE");
        time.D = LocalizationMLS.Instance.GetText("TIME_D");
        time.H = LocalizationMLS.Instance.GetText("TIME_H");
        time.M = LocalizationMLS.Instance.GetText("TIME_M");
        time.S = LocalizationMLS.Instance.GetText("TIME_S");
        time.MS = LocalizationMLS.Instance.GetText("TIME_MS");
        time.Delimeter = LocalizationMLS.Instance.GetText("TIME_DELIMETER");

        return time;
    }
}

/// <summary>
/// The states of the order info popup of the order desk (<see cref="OrderInfoPopup"/>), each played by an animation
/// clip: hiding, hidden, showing, shown, and the shake when another order is picked while it shows.
/// </summary>
public enum InfoPopupAnimation
{
    Hide,
    Hided,
    Show,
    Showed,
    Shake
}

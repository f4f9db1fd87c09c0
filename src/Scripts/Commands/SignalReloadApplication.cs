using strange.extensions.signal.impl;

/// <summary>
/// Reloads the game from its start (CommandReloadApplication): dispatched after a server error popup, or when the
/// player asks for it.
/// </summary>
public class SignalReloadApplication : Signal
{
}

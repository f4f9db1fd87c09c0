using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок открыл сектор карты: имя сектора (для аналитики).
    public class SignalOnUnlockSectorAction : Signal<string>
    {
    }
}

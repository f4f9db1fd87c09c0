using Assets.Scripts.Engine.Analytics.Model;
using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок забрал кристалл из лаборатории (для аналитики).
    public class SignalOnAddCrystalAction : Signal<CrystalInfo>
    {
    }
}

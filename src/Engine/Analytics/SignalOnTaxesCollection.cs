using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок собрал налоги в мэрии: сколько монет (для аналитики).
    public class SignalOnTaxesCollection : Signal<int>
    {
    }
}

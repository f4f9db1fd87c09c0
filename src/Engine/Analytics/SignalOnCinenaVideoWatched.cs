using strange.extensions.signal.impl;

namespace Assets.Scripts.Engine.Analytics
{
    // Игрок досмотрел рекламное видео в кинотеатре и забрал награду.
    public class SignalOnCinenaVideoWatched : Signal
    {
    }
}

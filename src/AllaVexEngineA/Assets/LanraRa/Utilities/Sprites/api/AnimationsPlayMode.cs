namespace Assets.LanraRa.Utilities.Sprites
{
    // Шаблоны проигрывания анимаций.
    public enum AnimationsPlayMode
    {
        /// <summary>
        /// Members have no explicit numbers, so inserting one shifts the values of every member
        /// after it.
        /// </summary>
        Loop,
        PingPong,
        LoopPause,     // Пауза между проигрываниями анимации.
        PingPongPause,
        PingPongDoublePause,   // Задержка в положиниях анимации при проигрывании (Pong).
    }
}

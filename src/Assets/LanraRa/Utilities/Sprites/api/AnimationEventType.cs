namespace Assets.LanraRa.Utilities.Sprites
{
    // Триггеры для анимации. Должны соответствовать значениям, которые запускают триггер из кода.
    public enum AnimationEventType
    {
        /// <summary>
        /// AnimationStart is 0 and AnimationEnd is 1; reordering them changes those values.
        /// </summary>
        AnimationStart,
        AnimationEnd,
    }
}

namespace Assets.Scripts.Engine.Analytics.Model
{
    using System.Collections.Generic;

    // Произвольное событие аналитики: имя события и его параметры (параметров может не быть).
    public class CustomEventData
    {
        public string EventName { get; set; }

        public Dictionary<string, object> Params { get; set; }
    }
}

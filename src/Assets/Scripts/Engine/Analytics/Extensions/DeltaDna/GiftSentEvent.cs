namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: игрок отправил подарок (получателя добавляет вызывающий).
    public class GiftSentEvent : GameEvent<GiftSentEvent>
    {
        public GiftSentEvent(string giftName, Gift gift)
            : base("giftSent")
        {
            AddParam("giftName", giftName);
            AddParam("gift", gift);
        }
    }
}

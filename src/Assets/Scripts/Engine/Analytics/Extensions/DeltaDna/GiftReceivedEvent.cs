namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: игрок получил подарок (отправителя добавляет вызывающий).
    public class GiftReceivedEvent : GameEvent<GiftReceivedEvent>
    {
        public GiftReceivedEvent(string giftName, Gift gift)
            : base("giftReceived")
        {
            AddParam("giftName", giftName);
            AddParam("gift", gift);
        }
    }
}

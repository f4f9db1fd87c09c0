namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики: подарок другу отправлен или подарок от друга получен
    // (что подарено, сколько, и id другого игрока - получателя или отправителя).
    public class GiftInfo
    {
        public GiftInfo(string giftName, int giftAmount, string giftPlayerId)
        {
            GiftName = giftName;
            GiftAmount = giftAmount;
            GiftPlayerId = giftPlayerId;
        }

        public string GiftName { get; private set; }

        public int GiftAmount { get; private set; }

        public string GiftPlayerId { get; private set; }
    }
}

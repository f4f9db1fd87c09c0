namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: игрок докупил недостающие продукты (награда - купленные продукты).
    public class MissingProductsEvents : GameEvent<MissingProductsEvents>
    {
        public MissingProductsEvents(Reward reward)
            : base("missingProductsBought")
        {
            AddParam("reward", reward);
        }
    }
}

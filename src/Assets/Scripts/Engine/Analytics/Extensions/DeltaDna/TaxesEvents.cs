namespace DeltaDNA.Extensions
{
    // Событие deltaDNA: игрок собрал налоги (награда - монеты; параметры города добавляет вызывающий).
    public class TaxesEvents : GameEvent<TaxesEvents>
    {
        public TaxesEvents(Reward reward)
            : base("taxesCollected")
        {
            AddParam("reward", reward);
        }
    }
}

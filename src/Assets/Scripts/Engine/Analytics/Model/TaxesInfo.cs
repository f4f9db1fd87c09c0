namespace Assets.Scripts.Engine.Analytics.Model
{
    // Данные для аналитики: игрок собрал налоги в мэрии (сколько монет, и каким был город в этот момент).
    public class TaxesInfo
    {
        public TaxesInfo(int coinsAmount, int currentPlayerLevel, int happinessPercent, int populationAmount, int coinsPerHour)
        {
            CoinsAmount = coinsAmount;
            CurrentPlayerLevel = currentPlayerLevel;
            HappinessPercent = happinessPercent;
            PopulationAmount = populationAmount;
            CoinsPerHour = coinsPerHour;
        }

        public int CoinsAmount { get; private set; }

        public int CurrentPlayerLevel { get; private set; }

        public int HappinessPercent { get; private set; }

        public int PopulationAmount { get; private set; }

        // Доход города от налогов
        public int CoinsPerHour { get; private set; }
    }
}

namespace DeltaDNA.Extensions
{
    // Награда в событии deltaDNA ("reward"): имя награды и что получено (валюта, продукты).
    public class Reward : Params
    {
        public Reward(string rewardName, Product rewardProducts)
        {
            AddParam("rewardName", rewardName);
            AddParam("rewardProducts", rewardProducts);
        }
    }
}

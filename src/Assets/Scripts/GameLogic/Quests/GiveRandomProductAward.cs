using AllaVex.GameLogic.Utilites;

namespace AllaVex.GameLogic.Quests
{
    /// <summary>
    /// Награда случайным продуктом. Какой продукт выпал, решает сервер: в наградах, которые он возвращает
    /// при сборе, указаны выпавший продукт и его количество (как у GiveProductAward); пока награда не собрана,
    /// продукт неизвестен.
    /// </summary>
    public class GiveRandomProductAward : GiveProductAward, IGiveRandomProductAward
    {
        public override AwardProduct GetAwardProduct
        {
            get
            {
                return Product == null ? new AwardProduct(AwardType, "?") : base.GetAwardProduct;
            }
        }

        public override string GetAwardDescriptionText(IAwardActionDescription baseDescription)
        {
            if (Product == null)
            {
                return LocalizationUtils.SafeFormat(baseDescription.Description, Amount, "?");
            }

            return base.GetAwardDescriptionText(baseDescription);
        }
    }
}

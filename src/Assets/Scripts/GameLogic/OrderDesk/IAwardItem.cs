/// <summary>
/// Награда за выполненный заказ: монеты, опыт и, возможно, продукт.
/// </summary>
public interface IAwardItem
{
    int Coins { get; set; }

    int Experience { get; set; }

    AwardProduct Product { get; set; }
}

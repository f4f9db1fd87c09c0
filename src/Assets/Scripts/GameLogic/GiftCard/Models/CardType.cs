/// <summary>
/// Вид подарочной карты: индекс списка карт страны в ответе /v1/gift/amazon, отправляется на сервер числом ("type").
/// </summary>
public enum CardType
{
    Amazon = 0,
    Visa = 1
}

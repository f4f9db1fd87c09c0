using System.Collections.Generic;

/// <summary>
/// Ответ сервера со списком подарочных карт по странам.
/// </summary>
public interface IGiftCardItemList
{
    List<IGiftCardItem> ConvertServerDataToGiftCardItems();
}

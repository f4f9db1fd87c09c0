using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.MapObjects.Api;

/// <summary>
/// Продовольственное снабжение: загрузка продуктов в слоты постройки снабжения, заполнение за видео, получение награды.
/// </summary>
public interface IFoodSupplyService
{
    void PushProduct(Id<ISupplyFoodSlotItem> currentSlotID, Id<IMapObject> mapObjectID);

    void ClaimSupplyReward(Id<IMapObject> mapObjectID);

    void FillItemsByVideo(Id<IMapObject> mapObjectID);
}

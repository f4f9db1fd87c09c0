/*
 * Fixed numbers shared by tutorial scripts. These are building type IDs as ints, camera and map
 * positions and footprint sizes as Vector2F, product IDs wrapped as Id<Product>, quest IDs wrapped
 * as Id<IQuest>, and an ordered list of road cells. None of this is computed; every value is
 * written literally. Changing a value changes it for every tutorial step that reads it.
 */
using Assets.LanraRa.Utilities;
using AllaVex.GameLogic.BuildingSystem.Products.Models.Api;
using AllaVex.GameLogic.CityOrderDesk;
using AllaVex.GameLogic.Quests;
using System.Collections.Generic;

namespace AllaVex.GameLogic.TutorialAndHintsSystem.Common
{
public static class TutorialConst
{
    /// <summary>
    /// These are const fields, so their values are copied into calling code at compile time, and
    /// changing one needs callers rebuilt.
    /// </summary>
    public const int CondominiumID           = 143;
    public const int IndustrialOrderDeskID   = 140;
    public const int FarmOrderDeskID         = 139;
    public const int MuseumID                = 152;
    public const int CityOrderDeskID         = 135;
    /// <summary>
    /// IronFactoryID and MetalBarsFactoryID below both hold 97, so a comparison against either
    /// matches the same building type.
    /// </summary>
    public const int IronFactoryID           = 97;
    public const int StudioID                = 56;
    public const int ParkID                  = 63;
    public const int DuplexID                = 142;
    public const int MetalBarsFactoryID      = 97;
    public const int CasinoTypeID            = 154;
    public const int AgriculturalFieldID     = 127;

    /// <summary>
    /// The names ending in CameraPos below are camera targets. The ones ending in Pos hold map
    /// positions; ResidentialCameraPos (12,5) and ResidentalPos (11,5) differ by one unit.
    /// </summary>
    public static readonly Vector2F ResidentialCameraPos         = new Vector2F(12, 5);
    public static readonly Vector2F SecondResidentialCameraPos   = new Vector2F(4, 5);
    public static readonly Vector2F StartCityCameraPos           = new Vector2F(7, -3);
    public static readonly Vector2F CityHallCameraPos            = new Vector2F(14, 17);
    public static readonly Vector2F IndustrialOrderDeskCameraPos = new Vector2F(1, 49);
    public static readonly Vector2F CasinoCameraPos              = new Vector2F(-10, 50);
    public static readonly Vector2F CityElectricityPos           = new Vector2F(-35, 60);
    public static readonly Vector2F FarmOrderDeskPos             = new Vector2F(45, 2);
    public static readonly Vector2F ResidentalPos                = new Vector2F(11, 5);
    public static readonly Vector2F Residental2Pos               = new Vector2F(6, 5);
    public static readonly Vector2F Residental3Pos               = new Vector2F(11, 1);
    public static readonly Vector2F IntercityRoadPos             = new Vector2F(2, -17);
    public static readonly Vector2F WarehousePos                 = new Vector2F(4, 15);
    public static readonly Vector2F ParkPos                      = new Vector2F(6, 1);
    public static readonly Vector2F MetalBarsFactoryPos          = new Vector2F(22, 56);
    /// <summary>
    /// Every footprint listed is 4 by 4.
    /// </summary>
    public static readonly Vector2F ResidentalDimensions         = new Vector2F (4,4);
    public static readonly Vector2F DuplexDimensions             = new Vector2F (4, 4);
    public static readonly Vector2F ParkDimentions               = new Vector2F (4, 4);
    public static readonly Vector2F MetalBarsFactoryDimentions   = new Vector2F (4, 4);
    /// <summary>
    /// Id&lt;Product&gt; and Id&lt;IQuest&gt; are distinct constructed generic types, so product
    /// and quest IDs are kept apart by type even when the numbers coincide.
    /// </summary>
    public static readonly Id<Product>              IronBarID               = new Id<Product>(327);
    public static readonly Id<Product>              IronID                  = new Id<Product>(157);
    public static readonly Id<Product>              CopperID                = new Id<Product>(145);
    public static readonly Id<Product>              BatteryID               = new Id<Product>(426);
    /// <summary>
    /// Quest IDs are not declared in numeric order: QuestCinema (26) comes after
    /// QuestSendOrdersInCityOD (27).
    /// </summary>
    public static readonly Id<IQuest>               QuestFirstGoalID        = new Id<IQuest>(1);
    public static readonly Id<IQuest>               QuestSecondGoalID       = new Id<IQuest>(2);
    public static readonly Id<IQuest>               QuestThirdGoalID        = new Id<IQuest>(3);
    public static readonly Id<IQuest>               QuestCasinoID           = new Id<IQuest>(10);
    public static readonly Id<IQuest>               QuestFourthResidentalID = new Id<IQuest>(11);
    public static readonly Id<IQuest>               QuestRepairCityOD = new Id<IQuest>(14);
    public static readonly Id<IQuest>               QuestBuildOnePlot = new Id<IQuest>(24);
    public static readonly Id<IQuest>               QuestBuildBakery = new Id<IQuest>(25);
    public static readonly Id<IQuest>               QuestSendOrdersInCityOD = new Id<IQuest>(27);
    public static readonly Id<IQuest> QuestCinema = new Id<IQuest>(26);
    /// <summary>
    /// Six cells at x = 10, with y stepping down from 6 to 1 in list order. The field is readonly,
    /// but the list itself can still be modified by any caller, and every reader would see that
    /// change.
    /// </summary>
    public static readonly List<Vector2F> RoadToCityHall   = new List<Vector2F>
                                                               {
                                                                       new Vector2F(10, 6),
                                                                       new Vector2F(10, 5),
                                                                       new Vector2F(10, 4),
                                                                       new Vector2F(10, 3),
                                                                       new Vector2F(10, 2),
                                                                       new Vector2F(10, 1),
                                                               };
}
}

/*
 * Serializable pair of sector id and name, read from the JSON keys "id" and "name"; both may be
 * null.
 */
#region

using System;
using Assets.LanraRa.Utilities;
using JetBrains.Annotations;
using Newtonsoft.Json;
using AllaVex.GameLogic.BuildingSystem.City.Models.Api;

#endregion

namespace AllaVex.GameLogic.BuildingSystem.City.Models.Impl
{
  [System.Serializable]
  public class BusinessSector : IBusinessSector
  {
    [CanBeNull]
    [JsonProperty("id")]
    public Id<IBusinessSector> BusinessSectorType { get; set; }

    [CanBeNull]
    [JsonProperty("name")]
    public String BusinessSectorName { get; set; }
  }
}

/*
 * Holds the JSON shape of a city record: name, id, level, population, access tokens, device id and
 * linked platform ids. A nested SecondAccountData, read from "random_device_id", carries a device
 * id and type. ToString prints "null" for missing strings and leaves out CityId and
 * SecondAccountData.
 */
#region

using System;
using Assets.LanraRa.Utilities;
using Newtonsoft.Json;

#endregion

namespace AllaVex.GameLogic.BuildingSystem.City.Models.Api
{
public class SecondAccountData
{
  public SecondAccountData()
  {
  }

  [JsonProperty("device_id")]
  public String DeviceId { get; set; }

  [JsonProperty("type")]
  public String DeviceType { get; set; }
}

public class CityData
{
  public CityData()
  {
  }

  [JsonProperty("city_name")] public string CityName { get; set; }
  [JsonProperty("city_id")] public Id<IUserCity> CityId { get; set; }
  [JsonProperty("level")] public int Level { get; set; }
  [JsonProperty("access_token")] public string AccessToken { get; set; }
  [JsonProperty("second_access_token")] public string SecondAccessToken { get; set; }
  [JsonProperty("device_id")] public string DeviceId { get; set; }
  [JsonProperty("population")] public int Population { get; set; }
  [JsonProperty("fb_id")] public string FacebookId { get; set; }
  [JsonProperty("game_center_id")] public string GameCenterId { get; set; }
  [JsonProperty("google_id")] public string GooglePlayId { get; set; }
  /// <summary>
  /// Read as a nested object with device_id and type fields, not as a string.
  /// </summary>
  [JsonProperty("random_device_id")] public SecondAccountData SecondAccountData { get; set; }

  public override string ToString()
  {
    // Level and Population are ints, so they need no null fallback.
    return string.Format("CityName: {0}, Level: {1}, Population: {2}, AccessToken: {3}, SecondAccessToken: {4}, DeviceId: {5}, Facebook: {6}, GC: {7}, GP: {8}",
         CityName ?? "null",
         Level,
         Population,
         AccessToken ?? "null",
         SecondAccessToken ?? "null",
         DeviceId ?? "null",
         FacebookId ?? "null",
         GameCenterId ?? "null",
         GooglePlayId ?? "null");
    }
}
}

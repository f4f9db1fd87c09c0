/*
 * Groups a sector's environment prop views under a sector id, so SetActiveAll can pass one active
 * flag to each of them.
 */
using System.Collections.Generic;
using Assets.Scripts.Engine.BuildingSystem.MapObjects;
using UnityEngine;

public class SectorEnviromentProps : MonoBehaviour
{
    public int SectorId;
    public List<EnviromentPropsView> Props = new List<EnviromentPropsView>();

    public void SetActiveAll(bool activeSelf)
    {
        for (var i = 0; i < Props.Count; i++)
        {
            Props[i].SetActive(activeSelf);
        }
    }
}

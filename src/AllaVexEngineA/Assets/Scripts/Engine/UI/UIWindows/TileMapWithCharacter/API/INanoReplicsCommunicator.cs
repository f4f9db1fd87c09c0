using UnityEngine;

public enum ReplicCharacter
{
    Engineer = 0,

    Farmer = 1,

    Girl = 2,
}

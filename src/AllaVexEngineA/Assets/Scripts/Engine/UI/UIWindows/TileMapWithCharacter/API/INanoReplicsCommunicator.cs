/*
 * Defines ReplicCharacter with five members, numbered explicitly from 0 to 4.
 */
using UnityEngine;

public enum ReplicCharacter
{
    Engineer = 0,

    Farmer = 1,

    Girl = 2,

    FatMan = 3,

    Nerd = 4,
}

/*
 * Serializable enumeration of four vehicle classes, usable in Unity-serialized fields.
 */
using System;

[Serializable]
public enum CarClassEnum
{
    Suv,
    MonsterTruck,
    Truck,
    Special
}

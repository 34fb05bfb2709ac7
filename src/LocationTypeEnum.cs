/*
 * Serializable set of seven location area kinds, from qualification to mountain.
 */
using System;

[Serializable]
public enum LocationTypeEnum
{
QualificationArea, WinterTestArea, SoilTestArea, TaigaArea, JungleArea, DesertArea, MountainArea
}

/*
 * Serializable enumeration of four upgrade types: Engine, Suspension, Buses and Racks.
 */
using System;

[Serializable]
public enum TypeUpgradeEnum
{
    Engine, Suspension, Buses, Racks
}

/*
 * Serializable enumeration of three causes of death: drowning, timer and broken car.
 */
using System;

[Serializable]
public enum CauseOfDeath
{
    drowning, timer, brokenCar
}

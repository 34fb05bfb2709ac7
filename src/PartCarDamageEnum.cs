/*
 * Serializable list of six damageable car parts: engine, transmission and four wheels.
 */
using System;

[Serializable]
public enum PartCarDamageEnum
{
    Engine,
    Transmission,
    WheelFrontLeft,
    WheelFrontRight,
    WheelBackLeft,
    WheelBackRight
}

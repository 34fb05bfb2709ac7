/*
 * Serializable choice among three steering inputs: arrows, accelerometer and steering wheel.
 */
using System;

[Serializable]
public enum SteeringTypeEnum { Arrows, Accelerometer, SteeringWheel }

/*
 * Serializable set of eight sides: four faces and four corners.
 */
using System;

[Serializable]
public enum SideEnum { Front, Back, Left, Right, FrontLeft, FrontRight, BackRight, BackLeft }

/*
 * Settings data for upgrades, nested by upgrade type, then car class, then each part a car of that
 * class can install, with its value, display text, cost and image.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class UpgradesInformation
{
    public string NameUpgrade;
    public TypeUpgradeEnum TypeUpgrade;
    public List<UpgradeCarTypeInformation> UpgradesCarTypeInformationList;
}
[Serializable]
public class UpgradeCarTypeInformation
{
    public string NameCarClass;
    public CarClassEnum ClassCar;
    public float MaxValue;
    public List<UpgradeInformation> UpgradeInformationsList;
}
[Serializable]
public class UpgradeInformation
{
    public NameUpgradeEnum NameUpgrade;
    public string NameDisplay;
    public string Description;
    /// <summary>
    /// CarUpgardeSystem applies this value; for engines it is added to the car's base top speed.
    /// </summary>
    public float ValueUpgrade; 
    public float SecondValueUpgrade; 
    public float DisplayValueUpgrade; 
    public int Cost;
    public Sprite ImageUpgrade;
}

/*
 * Serializable records for one car in the catalogue and for two kinds of per-car save entry: its
 * ownership flags and its upgrade array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class CarInformation
{
    public string NameCar;
    public CarTypeEnum CarType;
    public CarClassEnum CarClass;
    public int CostCar;
    public bool IsUseCar;
    /// <summary>
    /// True once owned; IsUseCar marks the car being driven.
    /// </summary>
    public bool IsBougth;

    public GameObject PrefabCar;
    public Sprite SpriteCar;

    /// <summary>
    /// An engine upgrade's value is added to this to give the controller's top speed.
    /// </summary>
    public float BasicMaxSpeed;
    public InformationCarDamage InformationCarDamages;
    public List<InformationCarUpgrade> InformationCarUpgrades;

    public void SetInformation(bool isUseCar,bool isBought)
    {
        IsUseCar = isUseCar;
        IsBougth = isBought;
    }
}
[Serializable]
public class SaveDefaultInformaitonCar
{
  public CarTypeEnum CarType;
   public bool IsUseCar;
   public bool IsBougth;

   public SaveDefaultInformaitonCar(CarTypeEnum carType, bool isUseCar, bool isBought)
   {
       CarType = carType;
       IsUseCar = isUseCar;
       IsBougth = isBought;
   }
}
[Serializable]
public class SaveUpgradeInformationCar
{
    public CarTypeEnum CarType;
    public InformationCarUpgrade[] CarUpgrades;
    
    public SaveUpgradeInformationCar(CarTypeEnum carType,InformationCarUpgrade[] carUpgrades)
    {
        CarType = carType;
        CarUpgrades = carUpgrades;
    }
}

/*
 * Holds the catalogue of cars as an editor asset and answers lookups by car type: the car's
 * record, its list index, its damage record and a given upgrade entry. Damage queries sum or
 * compare part conditions on a 0–100 scale, where 100 means undamaged. Clear resets ownership,
 * damage parts and upgrades for every car, then marks the first list entry as bought and in use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[CreateAssetMenu(fileName = "CarInformation", menuName = "Data/CarInformation")]
public class CarAllInformation : ScriptableObject
{
    [Header("Information Car")] 
    public List<CarInformation> CarInformationList;

    /// <summary>
    /// Returns the first car with the given type, or null when none matches.
    /// </summary>
    public CarInformation GetCarOfType(CarTypeEnum carType)
    {
        return CarInformationList.FirstOrDefault(car => car.CarType == carType);
    }
    
    
    /// <summary>
    /// The first car flagged in use; after Clear the first entry is the only one flagged.
    /// </summary>
    public CarInformation CurrentCar =>  CarInformationList.FirstOrDefault(car => car.IsUseCar == true);

    /// <summary>
    /// Gives -1 when no car has this type.
    /// </summary>
    public int GetIndexCurrentCar(CarTypeEnum carType)
    {
        return CarInformationList.FindIndex(car => car.CarType == carType);
        }

    public InformationCarDamage FindDamageInformationCar(CarTypeEnum carType)
    {
        // Throws if carType is absent, so the null check in RepairCar never covers a missing car.
        return CarInformationList.Find(car => car.CarType == carType).InformationCarDamages;
    }

    public InformationCarUpgrade FindInformationUpgradeCar(CarTypeEnum carType, TypeUpgradeEnum typeUpgrade)
    {
        // Throws if no car has this type, since GetCarOfType then returns null; gives null if the
        // car has no entry for this upgrade type.
        return GetCarOfType(carType).InformationCarUpgrades.Find(upgrade =>
            upgrade.TypeUpgrade == typeUpgrade);
    }

    public void RepairCar(CarTypeEnum carType)
    {
        var damageInformation = FindDamageInformationCar(carType);
        if (damageInformation == null)
        {
            return;
        }
       foreach (var item in damageInformation.PartInformationCarList)
       {
           item.ConditonalPart = 100;
       }

    }

    /// <summary>
    /// Sums the missing condition of every part: parts at 80 and 60 give 20 + 40 = 60. An empty
    /// part list gives 0.
    /// </summary>
    public float ConditionDamageCar(CarTypeEnum carType)
    {
        var val = 0f;
        var damageInformation = FindDamageInformationCar(carType);
        foreach (var item in damageInformation.PartInformationCarList)
        {
            val += 100f -item.ConditonalPart ;
        }
        return val;
    }

    /// <summary>
    /// Returns the damage of the worst part: parts at 80 and 60 give 100 − 60 = 40. An empty part
    /// list gives 0.
    /// </summary>
    public float FindMaxDamagePart(CarTypeEnum carType)
    {
        float percent = 100f;
        var damageInformation = FindDamageInformationCar(carType);
        foreach (var item in damageInformation.PartInformationCarList)
        {
            if (item.ConditonalPart<percent)
            {
                percent = item.ConditonalPart;
            }
        }

        return 100-percent;
    }

    public void Clear()
    {
        foreach (var carInformation in CarInformationList)
        {
            // Empties the part list, so the damage queries above report 0 for this car afterwards.
            carInformation.InformationCarDamages.PartInformationCarList.Clear();
            carInformation.IsUseCar = false;
            carInformation.IsBougth = false;
            foreach (var upgradeInformation in carInformation.InformationCarUpgrades)
            {
                upgradeInformation.Clear();
            }
        }

        // Throws if the catalogue is empty.
        CarInformationList[0].IsBougth = true;
        CarInformationList[0].IsUseCar = true;
    }
}

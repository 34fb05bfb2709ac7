/*
 * Holds one damageable part's condition, starting at 100, and forwards every change to the part's
 * PartCar component when one is assigned, so its effect on the car follows.
 */
using System;
using UnityEngine;

[Serializable]
public class CarPart
{
    public PartCarDamageEnum NamePart;
    public PartCar PartCarSystem;
    private float _conditionPart=100;
    

    public float ConditionPart
    {
        get { return _conditionPart; }
    }

    public void ChangeConditionPartCar(float count)
    {
        // Adds the signed amount; damage arrives as a negative number.
        _conditionPart += count;
        UpdateCondition();
    }

    public void SetConditionPartCar(float condition)
    {
        _conditionPart = condition;
        UpdateCondition();
    }

    public void UpdateCondition()
    {
        // Unity's object check, so a missing or destroyed component is skipped.
        if (PartCarSystem)
        {
            PartCarSystem.SetCondition(ConditionPart);
        }
    }
}

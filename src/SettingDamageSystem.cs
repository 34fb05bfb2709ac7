/*
 * Tunable damage settings: angle ranges that map a hit direction to a car side, a speed-to-damage
 * table, the condition at which a part breaks, and a repair cost per damage point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "SettingDamageSystem", menuName = "Data/SettingDamageSystem")]
public class SettingDamageSystem : ScriptableObject
{
    [Header("Angel Sides Damage")]
    public List<AngleSide> AngleSides;

    [Header("Count Damage")] public List<CountDamage> CountDamageList;
    
    [Header("Other Setting Damage")]
    public float MinimumСonditionPart;
    public float CostRepearOneDamage;
    
    public SideEnum GetSide(float angle)
    {
        // Front is the fallback for an angle that falls in no range.
        SideEnum sideEnum = SideEnum.Front;
        foreach (var side in AngleSides)
        {
            // Bounds are exclusive and a later match wins: with ranges -45..45 and 45..135, an
            // angle of exactly 45 falls in neither and gives Front.
            if (angle>side.AngelMin && angle<side.AngelMax)
            {
                sideEnum = side.NameSide;
            }
        }

        return sideEnum;
    }

    /// <summary>
    /// Interpolates along the first segment whose end speed exceeds currentSpeed. Speeds at or
    /// above the last entry give 75. For example, points (0,0), (20,10) and (60,40) at speed 40
    /// give 10 + 0.75 × 20 = 25.
    /// </summary>
    public float Damage(float currentSpeed)
    {
        float val= 75;
        // Starts at 1 because each step reads the previous entry; the table must be sorted by
        // ascending speed.
        for (int i = 1; i < CountDamageList.Count; i++)
        {
            // A speed below the first entry extrapolates along the first segment.
            if (currentSpeed<CountDamageList[i].CarSpeed
            )
            {
                float q1 = (CountDamageList[i].Damage - CountDamageList[i-1].Damage)/(CountDamageList[i].CarSpeed - CountDamageList[i-1].CarSpeed);
                val = CountDamageList[i-1].Damage + q1 * (currentSpeed - CountDamageList[i-1].CarSpeed);
                break;
            }
        }
        return val;
    }

    [Serializable]
    public class CountDamage
    {
        public float CarSpeed;
        public float Damage;
    }
    [Serializable]
    public class AngleSide
    {
        public SideEnum NameSide;
        /// <summary>
        /// Signed degrees, matching what Vector3.SignedAngle returns.
        /// </summary>
        [Range(-180, 180)] public float AngelMin;
        [Range(-180, 180)] public float AngelMax;
        
    }
}

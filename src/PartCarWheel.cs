/*
 * Passes wheel condition to the wheel collider on the same object, and sets that wheel's radius
 * and model for a wheel type.
 */
using UnityEngine;

public class PartCarWheel : PartCar
{
    private RCC_WheelCollider rccWheel;

    /// <summary>
    /// Hides the base Awake, so it calls it first before finding the wheel.
    /// </summary>
    private new void Awake()
    {
        base.Awake();
        rccWheel = GetComponent<RCC_WheelCollider>();
    }
    
    public override void SetCondition(float condition)
    {
        base.SetCondition(condition);
        WheelPart();
    }

    private void WheelPart()
    {
      rccWheel.SetConditionPart(_condition);
    }

    public void SetRadius(float valueRadius,Transform wheelTransform)
    {
        // Finds the wheel itself in case this runs before Awake.
        if (!rccWheel)
        {
          rccWheel = GetComponent<RCC_WheelCollider>();
        }
        rccWheel.wheelCollider.radius = valueRadius;
        rccWheel.SetWheelModel(wheelTransform);
    }
}

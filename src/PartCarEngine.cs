/*
 * Lowers the car's top speed in step with engine condition and updates the explosion effects.
 */
using UnityEngine;

public class PartCarEngine : PartCar
{

    public override void SetCondition(float condition)
    {
        base.SetCondition(condition);
        EnginePart();
    }

    private void EnginePart()
    {
        
        // Factor is 0.1 + condition/100: condition 100 gives 1.1, condition 50 gives 0.6.
        var q = 0.1f+_condition / 100;
        if (rccCarControllerV3 == null)
        {
          rccCarControllerV3 = GetComponentInParent<RCC_CarControllerV3>();
        }

        // Multiplies the current values, so the result builds on whatever top speed is set at that
        // moment.
        rccCarControllerV3.maxspeed *= q;
        rccCarControllerV3.orgMaxSpeed *= q;
        if (offroadCarController == null)
        {
            offroadCarController = GetComponentInParent<OffroadCarController>();
        }
        
        offroadCarController.originalMaxSpeed *= q;
            // At 25 or less the car is held to a crawl, whatever the factor gave.
            if (_condition <= 25)
            {
                rccCarControllerV3.maxspeed = 0.1f;
                rccCarControllerV3.orgMaxSpeed =0.1f;
                offroadCarController.originalMaxSpeed=0.1f;
            }
            if (explosionsController)
            {
                explosionsController.SetDisplayExplosions(_condition);
            }
           
    }
}

// Stand-in for the car-physics asset's RCC_WheelCollider (Realistic Car Controller), written from
// the game's calls only; not the asset's code. It holds the wheel's grip (friction curves) that
// RCC_CarControllerV3 drives with, and the wheel model it shows.
using UnityEngine;

[RequireComponent(typeof(WheelCollider))]
public class RCC_WheelCollider : MonoBehaviour
{
    public WheelFrictionCurve forwardFrictionCurve = new WheelFrictionCurve { stiffness = 1f };
    public WheelFrictionCurve sidewaysFrictionCurve = new WheelFrictionCurve { stiffness = 1f };

    /// <summary>
    /// The wheel model this wheel shows.
    /// </summary>
    public Transform wheelModel;

    private WheelCollider _wheelCollider;
    private float _orgForwardStiffness;
    private float _orgSidewaysStiffness;

    /// <summary>
    /// The WheelCollider on this object; looked up on first use, since the game can ask for it
    /// before Awake.
    /// </summary>
    public WheelCollider wheelCollider
    {
        get
        {
            if (_wheelCollider == null)
            {
                _wheelCollider = GetComponent<WheelCollider>();
            }

            return _wheelCollider;
        }
    }

    private void Awake()
    {
        _orgForwardStiffness = forwardFrictionCurve.stiffness;
        _orgSidewaysStiffness = sidewaysFrictionCurve.stiffness;
    }

    /// <summary>
    /// Condition 0..100 of the wheel part: grip is the original grip scaled by condition / 100.
    /// </summary>
    public void SetConditionPart(float condition)
    {
        forwardFrictionCurve.stiffness = _orgForwardStiffness * condition / 100f;
        sidewaysFrictionCurve.stiffness = _orgSidewaysStiffness * condition / 100f;
    }

    public void SetWheelModel(Transform model)
    {
        wheelModel = model;
    }
}

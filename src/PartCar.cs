/*
 * Base for components that turn a part's condition into an effect on the car; it finds the car
 * controllers above it and an explosion controller below it, and subclasses override SetCondition
 * to apply their effect.
 */
using UnityEngine;

public class PartCar : MonoBehaviour
{
    protected float _condition;
    [SerializeField]
    protected RCC_CarControllerV3 rccCarControllerV3;
    protected OffroadCarController offroadCarController;
    protected ExplosionsController explosionsController;
    
    protected void Awake()
    {
         // Replaces any inspector value with the result of this search.
         rccCarControllerV3 = GetComponentInParent<RCC_CarControllerV3>();
         offroadCarController = GetComponentInParent<OffroadCarController>();
         explosionsController = GetComponentInChildren<ExplosionsController>();
    }
    
    public virtual void SetCondition(float condition)
    {
        _condition = condition;
    }


}

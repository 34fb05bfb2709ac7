using UnityEngine;

namespace VALRABEX.Plugins.Rewards
{
    /// <summary>
    /// Reward spin panel of the garage: a spin can win a discount, which holds until the player opens
    /// a car in the garage.
    /// </summary>
    public class RewardSpinUIHandler : Singleton<RewardSpinUIHandler>
    {
        [SerializeField] private int _discount;

        public void ResetDiscount()
        {
            _discount = 0;
        }
    }
}

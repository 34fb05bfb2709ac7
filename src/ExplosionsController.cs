using UnityEngine;

/// <summary>
/// Smoke and fire on the engine part: smoke once the condition falls below a threshold, fire once
/// it reaches the 25 at which PartCarEngine kills the engine.
/// </summary>
public class ExplosionsController : MonoBehaviour
{
    private const float FireCondition = 25f;

    [SerializeField] private GameObject _smoke;
    [SerializeField] private GameObject _fire;
    [SerializeField] private float _smokeCondition = 50f;

    /// <summary>
    /// Condition runs from 0 to 100; a repaired part hides both again.
    /// </summary>
    public void SetDisplayExplosions(float condition)
    {
        _smoke.SetActive(condition < _smokeCondition);
        _fire.SetActive(condition <= FireCondition);
    }
}

using UnityEngine;

/// <summary>
/// Marks the car's extra lights, which GameManager switches off when the car spawns.
/// </summary>
public class LightCastom : MonoBehaviour
{
}

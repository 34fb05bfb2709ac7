using UnityEngine;

/// <summary>
/// Win panel part that offers to double the mission reward; WinScreen hands it the base amount.
/// </summary>
public class DoubleReward : MonoBehaviour
{
    public int reward;
}

using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Waypoint that reports the first arrival of a player-tagged collider and lists the waypoints
/// reachable from it.
/// </summary>
public class NavPoint : MonoBehaviour
{
    /// <summary>
    /// Links are one-way edges for PathFounder; a link to a point not passed to RefreshGraph is
    /// skipped with a warning.
    /// </summary>
    public List<NavPoint> navLinks;
  
    private Action<NavPoint> onPlayerReached;
    private string playerTag;
    private GameObject currentPlayer;

    /// <summary>
    /// Set method for reaction to player enter in trigger
    /// </summary>
    /// <param name="playerReachedFunc">Invoke function</param>
    /// <param name="playerTag">Tag to detect player</param>
    public void SetPlayerReachedFunction(Action<NavPoint> playerReachedFunc, string playerTag)
    {
        onPlayerReached = playerReachedFunc;
        this.playerTag = playerTag;
    }

    /// <summary>
    /// Clear reaction to player enter in point
    /// </summary>
    public void ClearReachedFunction()
    {
        onPlayerReached = null;
    }

    private void OnTriggerEnter(Collider collider)
    {
        var col = collider.gameObject;
        // currentPlayer blocks repeat callbacks while the player stays inside; it is only cleared
        // by OnTriggerExit from that same object.
        if (col.CompareTag(playerTag) && onPlayerReached != null && currentPlayer == null)
        {
            onPlayerReached(this);
            currentPlayer = collider.gameObject;
            GameManager.Instance.PointReset = this.gameObject;
    }
    }

    private void OnTriggerExit(Collider collider)
    {
        var col = collider.gameObject;
        // Only the object that triggered arrival clears the lock, so other colliders leaving do
        // not re-arm the point.
        if (currentPlayer == col)
            currentPlayer = null;
    }
}

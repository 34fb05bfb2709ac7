/*
 * Serializable mission data: each TaskHolder is a list of Task entries, and a Task holds an Id,
 * path points, an optional time limit and a tutorial flag.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TaskHolder
{
    public Task[] career;
}

[System.Serializable]
public class Task
{
    public int Id;

    public List<NavPoint> pathPoints;

    public bool IsOnTimer;

    public float TimeLimit;

    public bool IsTutor;

    public Task(Task original)
    {
        // Copies field by field; pathPoints is the same List object, so changes to it show in both
        // tasks.
        pathPoints = original.pathPoints;
        Id = original.Id;
        IsOnTimer = original.IsOnTimer;
        TimeLimit = original.TimeLimit;
        IsTutor = original.IsTutor;
    }
}

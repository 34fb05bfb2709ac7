/*
 * Indexes this object's children by the first run of digits in their names, giving a lookup from
 * point number to Transform. The dictionary is built lazily on first lookup or from the context
 * menu. SetToPoint moves GO to the point named by Point. The instance property finds a component
 * of this type in the scene on first access and caches it.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

public class MissionaPoints : MonoBehaviour
{
    public static MissionaPoints _instance = null;

    public static MissionaPoints instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<MissionaPoints>();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Points is keyed by the digit string. The points list keeps the children in hierarchy order.
    /// </summary>
    public Dictionary<string, Transform> Points;
    public List<Transform> points;
    public GameObject GO;

    [ContextMenu("Init")]
    private void Init()
    {
        Points = new Dictionary<string, Transform>();
        points = new List<Transform>();

        for (int i = 0; i < transform.childCount; i++)
        {
            var point = transform.GetChild(i);
            // Takes the first run of digits, so "Point_12 (1)" gives "12". A name with no digits
            // gives an empty key.
            var key = Regex.Match(point.name, @"[0-9]+").Value;

            // Add throws on a repeated key. For example, "Point 3" and "Point 3 (1)" both give
            // "3".
            Points.Add(key, point);
            points.Add(point);
        }
    }

    public string Point = "1";

    [ContextMenu("Set tO point ")]
    public void SetToPoint()
    {
        // Unity does not serialize dictionaries, so Points is null after a reload until Init runs
        // again.
        if (Points == null)
        {
            Init();
        }

        if (GO)
        {
            // The indexer returns null for an unknown key, so Point must match the digits of some
            // child.
            GO.transform.position = this[Point].position;
        }
    }

    private void PrintDict()
    {
        string msg = string.Empty;

        foreach (var point in Points)
        {
            msg += string.Format("[{0}] = {1} \n", point.Key, point.Value);
        }

        Debug.Log(msg);
    }

    public Transform this[string Key]
    {
        get
        {
            if (Points == null)
            {
                Init();
            }

            // A missing key returns null rather than throwing.
            if (Points.ContainsKey(Key))
            {
                return Points[Key];
            }
            return null;
        }
    }
}

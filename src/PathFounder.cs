using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Link between graph nodes
/// </summary>
internal class GraphLink
{
    /// <summary>
    /// Linked graph node
    /// </summary>
    public GraphNode linkedNode;
    /// <summary>
    /// Distance between nodes
    /// </summary>
    public float distance;
}

/// <summary>
/// Path founder by links to others nav points
/// </summary>
public class PathFounder
{
    /// <summary>
    /// Built by RefreshGraph; FoundPath before the first refresh finds no entries in nodesFounder
    /// and returns null.
    /// </summary>
    private GraphNode[] nodes; //nodes a map

    /// <summary>
    /// Keyed by NavPoint, so a duplicate point in the array makes Add throw.
    /// </summary>
    private Dictionary<NavPoint, GraphNode> nodesFounder = new Dictionary<NavPoint, GraphNode>(); // find graph node by nav point

    /// <summary>
    /// Create nodes and links in graph. Don't forget to do it 1 time on start. Calling this method when nav points moved.
    /// </summary>
    /// <param name="points">Nav points</param>
    public void RefreshGraph(NavPoint[] points)
    {
        //create nodes in graph
        nodes = new GraphNode[points.Length];
        nodesFounder.Clear();
        for (var i = 0; i < points.Length; i++)
        {
            var node = new GraphNode();
            node.curDistance = 0;
            node.visited = false;
            node.refPoint = points[i];
            node.lastNode = null;
            nodes[i] = node;
            nodesFounder.Add(points[i], node);
        }

        //create links for nodes
        for (var i = 0; i < nodes.Length; i++)
        {
            // A null navLinks list throws here; every point needs an assigned list, even an empty
            // one.
            var linksCount = points[i].navLinks.Count;
            var links = new GraphLink[linksCount];
            for (var j = 0; j < linksCount; j++)
            {
                //find linked point in nav points
                var findPoint = points[i].navLinks[j];
                var foundIndex = System.Array.FindIndex(points, point => point == findPoint);
                // An unresolved link leaves a null slot in links, dropped before the sort.
                if (foundIndex != -1)
                {
                    //link founded
                    links[j] = new GraphLink()
                    {
                        linkedNode = nodes[foundIndex],
                        distance = Vector3.Distance(points[i].transform.position, findPoint.transform.position)
                    };
                }
                else
                {
                    //no link to point. Check all linking on this scene
                    Debug.LogWarning("Linked node not found in navigation points! Check links for node " +
                                     points[i].name);
                }
            }
            links = System.Array.FindAll(links, link => link != null);
            // Shortest links first; the search itself does not depend on this order.
            System.Array.Sort(links, (link, graphLink) =>
            {
                if (link.distance > graphLink.distance)
                {
                    return 1;
                }
                if (link.distance < graphLink.distance)
                {
                    return -1;
                }
                // Reached only when neither is greater nor smaller, e.g. NaN or equal distances.
                return link.distance.CompareTo(graphLink.distance);
            });
            nodes[i].links = links;
        }
    }

    /// <summary>
    /// Found a path by links
    /// </summary>
    /// <param name="sourcePoint">start path point</param>
    /// <param name="destinationPoint">end path point</param>
    /// <param name="foundPath">out found path or null if error in founding</param>
    public void FoundPath(NavPoint sourcePoint, NavPoint destinationPoint, out List<NavPoint> foundPath)
    {
        GraphNode sourceNode, destinationNode;
        if (nodesFounder.TryGetValue(sourcePoint, out sourceNode) && nodesFounder.TryGetValue(destinationPoint, out destinationNode))
        {
            // Every node starts at float.MaxValue so that only the source, set to 0 next, can be
            // picked first.
            ClearGraph();
            sourceNode.curDistance = 0;
            FoundByDijkstra(sourceNode, destinationNode, out foundPath);
        }
        else
        {
            Debug.LogWarning("Navigation graph not refreshed. Do it for found paths");
            foundPath = null;
        }
    }

    /// <summary>
    /// Reset node distances and visited flags before founding
    /// </summary>
    private void ClearGraph()
    {
        foreach (var node in nodes)
        {
            node.curDistance = float.MaxValue;
            node.visited = false;
            node.lastNode = null;
        }
    }

    /// <summary>
    /// Found a path by Dijkstra algorithm
    /// </summary>
    /// <param name="sourceNode">path start graph node</param>
    /// <param name="destinationNode">path end graph node</param>
    /// <param name="foundPath">out founded path</param>
    private void FoundByDijkstra(GraphNode sourceNode, GraphNode destinationNode, out List<NavPoint> foundPath)
    {
        // Runs until no unvisited node has a distance below float.MaxValue, so unreachable nodes
        // are never expanded.
        while (true)
        {
            var min = FoundNextNode();
            if (min != null)
                UpdateNode(min);
            else
                break;
        }

        //create path
        foundPath = new List<NavPoint>();
        var node = destinationNode;
        // Walks back from the destination via lastNode; a null means the chain broke before
        // reaching the source.
        while (node != null && node != sourceNode)
        {
            foundPath.Add(node.refPoint);
            node = node.lastNode;
        }
        // An unreachable destination has no lastNode, giving exactly one entry and a null node.
        // When source equals destination the list is empty and a one-point path is returned.
        if (foundPath.Count == 1 && node == null)
        {
            foundPath = null;
            Debug.Log("Path not found! Check links for nodes.");
        }
        else
        {
            foundPath.Add(sourceNode.refPoint);
            foundPath.Reverse();
            // Path runs source to destination after Reverse, e.g. A,B,C with distance 5 for links
            // A-B 2 and B-C 3.
            Debug.Log("Path is found! Distance: " + destinationNode.curDistance);
        }
    }

    /// <summary>
    /// Search by Dijkstra algorithm
    /// </summary>
    /// <returns>Not visited node or null if founded all</returns>
    private GraphNode FoundNextNode()
    {
        GraphNode node = null;
        var min = float.MaxValue;
        foreach (var gNode in nodes)
        {
            // Strict less-than excludes nodes still at float.MaxValue, which ends the search for
            // disconnected parts.
            if (gNode.visited == false && gNode.curDistance < min)
            {
                node = gNode;
                min = gNode.curDistance;
            }
        }
        return node;
    }

    /// <summary>
    /// Update node neighbours by Dijkstra algorithm
    /// </summary>
    /// <param name="node">visited node</param>
    private void UpdateNode(GraphNode node)
    {
        foreach (var link in node.links)
        {
            var sum = node.curDistance + link.distance;
            // Visited nodes are final; relaxing them would break the shortest-distance guarantee.
            if (link.linkedNode.visited == false && link.linkedNode.curDistance > sum)
            {
                link.linkedNode.curDistance = sum;
                link.linkedNode.lastNode = node;
            }
        }
        // Marked after relaxing so the node is never picked again by FoundNextNode.
        node.visited = true;
    }
}

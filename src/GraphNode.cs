/// <summary>
/// Node of the navigation graph built by PathFounder, one per nav point
/// </summary>
internal class GraphNode
{
    /// <summary>
    /// Shortest distance from the search source found so far
    /// </summary>
    public float curDistance;
    /// <summary>
    /// Distance is final once the node is visited
    /// </summary>
    public bool visited;
    /// <summary>
    /// Nav point this node stands for
    /// </summary>
    public NavPoint refPoint;
    /// <summary>
    /// Previous node on the shortest path, null for the source
    /// </summary>
    public GraphNode lastNode;
    /// <summary>
    /// Links to the neighbour nodes
    /// </summary>
    public GraphLink[] links;
}

/*
 * Builds a route over NavPoint nodes and guides the player along it with an arrow attached to the
 * main camera. StartTracking asks PathFounder for a path between each consecutive pair of
 * requested points and joins the pieces into currentPath. Every NavPoint then reports "Player"
 * arrivals to OnReachedPoint, which trims or rebuilds the path and points the arrow at its first
 * remaining node. EndTracking removes the arrow and marker, empties the path and unhooks the
 * points.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class NavigationController : Singleton<NavigationController> {
	private NavPoint[] navPoints;
	[SerializeField] private GameObject markerPrefab;
	[SerializeField] private GameObject arrowPrefab;


	[HideInInspector] public GameObject arrow;
	public NavPoint[] debugPath = null;
	private GameObject currentMarker;
	private PathFounder pathFounder = new PathFounder();

	public List<NavPoint> currentPath = new List<NavPoint>();
	public List<NavPoint> debugPathPoints = new List<NavPoint>();
	private bool isFirstRoute;

	private void Awake() {
		navPoints = GetComponentsInChildren<NavPoint>();
	}

	private void Start() {
		isFirstRoute = true;
		pathFounder.RefreshGraph(navPoints);
	}

	public void StartTrackingFree(List<Transform> pathFreePoints) {
		List<NavPoint> nearPoints = new List<NavPoint>();
		foreach (var pathFreePoint in pathFreePoints)
		{
			nearPoints.Add(GetNearPoint(pathFreePoint));
		}
		
		StartTracking(nearPoints);
	}

	public void StartTracking(List<NavPoint> pathPoints) 
	{
		// Rescans the whole scene, not only children, and rebuilds the graph before searching.
		navPoints = FindObjectsOfType<NavPoint>();
		
		pathFounder.RefreshGraph(navPoints);

		currentPath = new List<NavPoint>();

		List<NavPoint> segmentPath;
		for (int i = 1; i < pathPoints.Count; ++i) {
			pathFounder.FoundPath(pathPoints[i - 1], pathPoints[i], out segmentPath);
			if (segmentPath == null) {
				currentPath = null;
				break;
			}
			// Drops the last node of every segment except the final one, because that node starts
			// the next segment; e.g. A-B-C and C-D-E join as A-B-C-D-E with C once.
			currentPath.AddRange(segmentPath.GetRange(0, segmentPath.Count - (i == pathPoints.Count - 1 ? 0 : 1)));
		}

		// An empty list replaces null here so that EndTracking can call Clear on it.
		if (currentPath == null) {
			Debug.LogError("Navigation tracking not avaliable! Read debug logs for more info.");
			currentPath = new List<NavPoint>();
			EndTracking();
			return;
		}
		
		foreach (NavPoint navPoint in navPoints) {
			navPoint.SetPlayerReachedFunction(OnReachedPoint, "Player");
			
		}
		
		UpdateHelper();
		UpdateArrow();
	}

	public void EndTracking() {

		if (currentMarker != null)
			Destroy(currentMarker);
		if (arrow != null)
			Destroy(arrow);
		currentPath.Clear();
		foreach (NavPoint navPoint in navPoints) {
			navPoint.ClearReachedFunction();
		}
	}

	void UpdateHelper() {
	}

	void UpdateArrow() {
		if (arrow == null) {
			arrow = Instantiate(arrowPrefab);
			arrow.transform.SetParent(Camera.main.transform, false);
			arrow.transform.position += Vector3.down;
		}
		if (arrow != null && currentPath != null && currentPath.Count > 0) {
			arrow.GetComponent<NavigationArrow>().UpdateTarget(currentPath[0].transform);
			if (isFirstRoute)
			{
				isFirstRoute = false;
				// Only the first route after Start passes its first target to GameManager.
				GameManager.Instance.UpdateRotation(currentPath[0].transform);
			}
		}
	}

	// Обновить и началде следующего отрезка путии
	void OnReachedPoint(NavPoint point) {
		// Если достигли последней точки, то закончить
		if (point == currentPath.Last()) {
			Debug.Log("Reached to destination point! End tracking.");
			EndTracking();
			return;
		}

		// Если данная точка является промежуточной
		int sectionPointIndex = currentPath.FindIndex(navPoint => navPoint == point);
		// Index -1 means the point is off the route: a new path is searched from it to the old
		// destination, and its first node is dropped. Otherwise every node up to and including the
		// point is removed; e.g. reaching index 2 of A,B,C,D leaves D.
		if (sectionPointIndex == -1) {
			// Если не находится в пути, то перестроить путь из текущей точки
			List<NavPoint> navPath;
			pathFounder.FoundPath(point, currentPath.Last(), out navPath);
			if (navPath != null) {
				currentPath = navPath;
				currentPath.RemoveAt(0);
			}
		}
		else if (currentPath.Count > 1) {
			// Если в пути, то вырезать путь
			currentPath.RemoveRange(0, sectionPointIndex + 1);
		}

		UpdateHelper();
		UpdateArrow();
	}
	
	private NavPoint GetNearPoint(Transform currentTransform)
	{
		NavPoint result = null;
		float minDistance = float.MaxValue;
		
		// Linear scan; ties keep the earlier point because equal distances are skipped. Returns
		// null when navPoints is empty.
		foreach (var navPoint in navPoints)
		{
			var distance = Vector3.Distance(currentTransform.position, navPoint.transform.position);
			if (distance >= minDistance)
				continue;

			result = navPoint;
			minDistance = distance;
		}

		return result;
	}
}

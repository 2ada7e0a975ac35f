using UnityEngine;
using System.Collections.Generic;

/// A patrol point for AI. It links itself to every other waypoint with no collider on the line
/// between them.
[System.Serializable]
public class AutoWayPoint : MonoBehaviour {
	public List<AutoWayPoint> connected = new List<AutoWayPoint>();
	
	public void Awake ()
	{
		// Looked up in the loaded level, so a reloaded level keeps no waypoints of the one before.
		foreach (AutoWayPoint other in FindObjectsOfType(typeof(AutoWayPoint)))
		{
			if (other != this && !Physics.Linecast(transform.position, other.transform.position))
				connected.Add(other);
		}
	}
	
	public static AutoWayPoint FindClosest (Vector3 pos)
	{
		AutoWayPoint closest = null;
		float closestDistance = System.Single.PositiveInfinity;
		foreach (AutoWayPoint waypoint in FindObjectsOfType(typeof(AutoWayPoint)))
		{
			float distance = Vector3.Distance(waypoint.transform.position, pos);
			if (distance < closestDistance)
			{
				closestDistance = distance;
				closest = waypoint;
			}
		}
		return closest;
	}
}

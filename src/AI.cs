/*
 * Moves a CharacterController enemy along a waypoint graph and chases its target once it can see
 * it. Start launches Patrol, which yields to AttackPlayer while CanSeeTarget holds. AttackPlayer
 * hands off to SearchPlayer when sight is lost, and control then returns to Patrol. CanSeeTarget
 * refreshes the InRange and CanSee flags on each call. MoveTowards and RotateTowards report speed
 * and state to other components through SendMessage.
 */
using UnityEngine;
using System.Collections;

/// General AI
///  -If the target is within radius (agroRange) and visible then attack
///  -Else if the target is not visible then wander

[System.Serializable] 
[RequireComponent(typeof(CharacterController))]
public class AI : MonoBehaviour {
	public float speed = 3;
	public bool InRange;
	public bool IsAttacking;
	public bool CanSee;
	public float rotationSpeed = 5;
	public float agroRange = 30;
	/// <summary>
	/// Half-width in degrees of the flat cone ahead in which the AI counts as attacking; with 4 the
	/// target must lie within 4 degrees of straight ahead.
	/// </summary>
	public float attackAngle = 4;
	public float dontComeCloserRange = 5;
	public float pickNextWaypointDistance = 2.0f;
	public Transform target;
	/// <summary>
	/// Sight linecasts test only layer 8 colliders, so the target counts as seen only when the
	/// first layer 8 hit is its transform.
	/// </summary>
	public int layerMask = 1 << 8;
	
	private float lastShot = -10f;
	
	public void Start()
	{
		if (target == null && GameObject.FindWithTag("Player"))
			target = GameObject.FindWithTag("Player").transform;
		
		StartCoroutine(Patrol());
	}
	
	public IEnumerator Patrol () {
		AutoWayPoint currentWaypoint = AutoWayPoint.FindClosest(transform.position);
		Vector3 targetPosition;
		
		while(true)
		{
			targetPosition = currentWaypoint.transform.position;
			// On reaching the waypoint it advances, but this frame still steers toward the old
			// targetPosition read above.
			if ( Vector3.Distance(targetPosition, transform.position) < pickNextWaypointDistance )
				currentWaypoint = PickNextWaypoint (currentWaypoint);
			if (CanSeeTarget ())
			{
				// Patrol waits here until the chase and any follow-up search finish.
				yield return StartCoroutine(AttackPlayer());
			}				
					
			MoveTowards(targetPosition);
			
			yield return null;
		}
	}
	
	public bool CanSeeTarget () 
	{	
		if (target == null || Vector3.Distance(transform.position, target.position) > agroRange) 
		{
			InRange = false;
			CanSee = false;
			return false;
		}
		else
		{	
			InRange = true;
			RaycastHit hit;
			
			if (Physics.Linecast(transform.position, target.transform.position, out hit, layerMask))
			{
				CanSee = hit.transform == target;
				return CanSee;
			}
			else
			{
				CanSee = false;
				return false;
			}
		}
	}
	
	public IEnumerator AttackPlayer() {
		Vector3 position = target.position;
		
		while(true)
		{
			if (CanSeeTarget ())
			{
				if (target == null) break;
				float distance = Vector3.Distance(transform.position, target.position);
				if ( distance > agroRange*3 )
					break;
				
				
				position = target.position;
					
				// Inside dontComeCloserRange it stops and only turns, so with the default 5 it
				// holds off about 5 units away.
				if ( distance > dontComeCloserRange)
					MoveTowards(position);
				else
					RotateTowards(position);
				
				Vector3 forward = transform.TransformDirection (Vector3.forward);
				Vector3 targetDir = position - transform.position;
				targetDir.y = 0;
				float angle = Vector3.Angle(targetDir, forward);
				if (distance < agroRange && angle < attackAngle)
				{
					IsAttacking = true;
					SendMessage("SetAttacking", 0.0f, SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					IsAttacking = false;
					SendMessage("SetIdle", 0.0f, SendMessageOptions.DontRequireReceiver);
				}
				
				yield return null;
			}
			else
			{
				// Sight lost: it searches the last seen position, then exits to Patrol, which
				// re-enters the chase if the target shows again.
				yield return StartCoroutine(SearchPlayer(position));
				break;
			}
		}
	}
	
	public IEnumerator SearchPlayer (Vector3 position) {
		// Up to 3 seconds of game time, counted down by deltaTime, ending early once the target is
		// seen.
		float searchTime = 3.0f;
		
		while (searchTime > 0.0f)
		{
			MoveTowards(position);
			if (CanSeeTarget())
				break;
			searchTime -= Time.deltaTime;
			yield return null;
		}
	}
	
	public void RotateTowards(Vector3 position)
	{
		SendMessage("SetSpeed", 0.0f, SendMessageOptions.DontRequireReceiver);
		
		Vector3 direction = position - transform.position;
		direction.y = 0;
		if (direction.magnitude < 0.1f)
			return;
			
		// Rotate towards the target
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime);
		// Keeps only the yaw so the character stays upright; the Slerp moves a
		// rotationSpeed*deltaTime share of the way, e.g. 5*0.02 = 10% per frame.
		transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0);
	}
	
	public void MoveTowards(Vector3 position)
	{	
		Vector3 direction = position - transform.position;
		direction.y = 0;
		if (direction.magnitude < 0.5f)
			SendMessage("SetSpeed", 0.0f, SendMessageOptions.DontRequireReceiver); // Arrived
		else
		{
			// Rotate towards the target
			transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(direction), rotationSpeed * Time.deltaTime);
			transform.eulerAngles = new Vector3 (0, transform.eulerAngles.y, 0);
		
			// Modify speed so we slow down when we are not facing the target
			Vector3 forward = transform.TransformDirection (Vector3.forward);
			// The dot of unit vectors is the cosine of the facing error: 0 degrees gives 1, 60
			// gives 0.5, and 90 or more clamps to 0, so it turns in place before walking off.
			float speedModifier = Vector3.Dot(forward, direction.normalized);
			speedModifier = Mathf.Clamp01(speedModifier);
			
			// Move the character
			direction = forward * speed * speedModifier;
			// SimpleMove takes a velocity per second and applies gravity itself; speed 3 at 60
			// degrees off moves 1.5.
			GetComponent<CharacterController>().SimpleMove(direction);
			
			SendMessage("SetSpeed", speed * speedModifier, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public AutoWayPoint PickNextWaypoint (AutoWayPoint currentWaypoint)
	{
		Vector3 forward = transform.TransformDirection (Vector3.forward);
		
		AutoWayPoint retval = currentWaypoint;
		// Starts below any dot of unit vectors, so the first neighbour other than the current one
		// is always taken; with no such neighbour it returns the current one.
		float maxDot = -10;
		foreach (AutoWayPoint waypoint in currentWaypoint.connected)
		{
			Vector3 direction = Vector3.Normalize(waypoint.transform.position - transform.position);
			
			float dot = Vector3.Dot(direction, forward);
			if (dot > maxDot && waypoint != currentWaypoint)
			{
				maxDot = dot;
				retval = waypoint;
			}
		}
		return retval;
	}
	
	public void OnDrawGizmosSelected()
	{
		if (target)
		{
			// Red when anything on layerMask lies on the line to the target, yellow when the line
			// is clear.
			if (Physics.Linecast(transform.position, target.transform.position, layerMask))
			{
				Gizmos.color = Color.red;
				Gizmos.DrawLine (transform.position, target.transform.position);
			}
			else
			{
				Gizmos.color = Color.yellow;
				Gizmos.DrawLine (transform.position, target.transform.position);
			}
		}
	}
	
}

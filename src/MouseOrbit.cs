using UnityEngine;

/// Keeps the camera at distance from the target, looking at it. While the right mouse button is
/// held, the mouse turns it around the target.
[System.Serializable]
public class MouseOrbit : MonoBehaviour {
	public Transform target;
	public float distance = 10.0f;
	// Degrees per unit of mouse movement.
	public float xSpeed = 0.5f;
	public float ySpeed = 0.5f;
	
	private float yaw;
	private float pitch;
	
	public void Start ()
	{
		yaw = transform.eulerAngles.y;
		pitch = transform.eulerAngles.x;
	}
	
	public void LateUpdate ()
	{
		if (target)
		{
			if (Input.GetMouseButton(1))
			{
				yaw += Input.GetAxis("Mouse X") * xSpeed;
				pitch -= Input.GetAxis("Mouse Y") * ySpeed;
			}
			transform.rotation = Quaternion.Euler(pitch, yaw, 0);
			transform.position = target.position - transform.rotation * Vector3.forward * distance;
		}
	}
}

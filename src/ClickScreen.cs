using UnityEngine;

[System.Serializable]
public class ClickScreen : MonoBehaviour {
	
/* Fire1 is configured to left click, control, and joystick button 1 by default. */
  
public void Update () {
if (Input.GetButtonDown("Fire1"))
   {
       Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

       RaycastHit hit;
       if ( Physics.Raycast( ray, out hit ) )
       {
           Debug.DrawLine( ray.origin, hit.point );
           
           // Clicks on this object itself are ignored. SetTarget goes only to components on this
           // object and needs no receiver.
           if( hit.transform != transform )
		   		SendMessage("SetTarget", hit.transform, SendMessageOptions.DontRequireReceiver);
       }
   }
}
}

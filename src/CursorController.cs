/*
 * Hides the system cursor and draws cursor at the mouse every GUI pass, using maincursor when
 * cursor is null.
 */
using UnityEngine;

[System.Serializable]
public class CursorController : MonoBehaviour {
	public Texture2D cursor;
	public Texture2D maincursor;

public void OnGUI () {
	Screen.showCursor = false;
	
	if( cursor == null)
		cursor = maincursor;
	
	GUI.Label(new Rect(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 100, 100), cursor);
}
}

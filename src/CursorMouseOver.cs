/*
 * Swaps in the link cursor while the mouse is over this object's collider and clears it on exit.
 */
using UnityEngine;

[System.Serializable]
public class CursorMouseOver : MonoBehaviour {

public CursorController cursorController;
public Texture2D link;

public void OnMouseOver () {
	cursorController.cursor = link;
}

public void OnMouseExit () {
	cursorController.cursor = null;
}
}

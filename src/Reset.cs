/*
 * Draws a RESET button whose click reloads the currently loaded scene from scratch.
 */
using System;

[System.Serializable]
public class Reset
	: UnityEngine.MonoBehaviour
{
	public void OnGUI()
	{
		if (UnityEngine.GUI.Button(new UnityEngine.Rect(190f, 10f, 100f, 30f), "RESET"))
		{
			UnityEngine.Application.LoadLevel(UnityEngine.Application.loadedLevel);
		}
	}
}

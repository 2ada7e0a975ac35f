using UnityEngine;

[System.Serializable]
public class AIAnimation : MonoBehaviour {
	// BEGIN Animation controller code ------------------------------------------
	
	public void Start()
	{
		// Make animations that are not played by code loop
		animation.wrapMode = WrapMode.Loop;
		
		// Make attack non looping
		animation["shoot"].wrapMode = WrapMode.Once;
				
		// Put idle, walks and runs in a lower layer. They will only animate if our attack and death animations are not playing
		animation["idle"].layer = -1;
		animation["walk"].layer = -1;
		animation["run"].layer = -1;
		
		// Stop animating the character when the game starts
		animation.Stop();
	}
	
	public float minimumRunSpeed = 1.0f;
	
	public void SetSpeed (float speed) 
	{
		// Handles the SetSpeed messages sent by AI. A speed equal to minimumRunSpeed still plays
		// idle, and walk is never chosen here.
		if (speed > minimumRunSpeed)
			animation.CrossFade("run");
		else
			animation.CrossFade("idle");
	}
	// END Animation controller code ------------------------------------------------
}

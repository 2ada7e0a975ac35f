/*
 * Enables MainCamera at start; key 2 aims its MouseOrbit at the first Enemy-tagged object if any,
 * and key 1 aims it back at the Player.
 */
using UnityEngine;



[System.Serializable]
public class CameraViewController : MonoBehaviour {

public GameObject MainCamera;

public void Start () {

	MainCamera.camera.enabled = true;

}

public void Update () {

	if(Input.GetKeyDown("2")){
		GameObject enemy = GameObject.FindWithTag("Enemy");
		if (enemy)
			MainCamera.GetComponent<MouseOrbit>().target = enemy.transform;
	}
	else if(Input.GetKeyDown("1")){
		MainCamera.GetComponent<MouseOrbit>().target = GameObject.FindWithTag("Player").transform;
	}

}
}

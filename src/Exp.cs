/*
 * Adds points from ApplyEXP to ac and shows the total in ExpGUI every frame.
 */
using UnityEngine;

[System.Serializable]
public class Exp : MonoBehaviour {

public int ac = 0;
public GUIText ExpGUI;

public void Update () {
	if (ExpGUI != null)
  		ExpGUI.text = ac.ToString();
}
 
public void ApplyEXP (int exp) {
  	ac += exp;
}
}

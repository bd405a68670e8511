/*
 * Toggles img on and off every blinkPause seconds, starting 0.1 s after Awake.
 */
using UnityEngine;

public class ScreenOverlapBlink : MonoBehaviour {

	public GameObject img;
	public float blinkPause;

	void Awake(){
		InvokeRepeating ("Blink", 0.1f, blinkPause);
	}

	void Blink(){
		img.SetActive (!img.activeSelf);
	}

}

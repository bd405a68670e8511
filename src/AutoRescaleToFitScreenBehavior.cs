/*
 * Scales this UI element once on Awake by screen height over scaleHeight; a 1200-pixel screen over
 * 600 gives scale 2.
 */
using UnityEngine;

public class AutoRescaleToFitScreenBehavior : MonoBehaviour {

	public float scaleHeight = 600f;


	void Awake (){
		Rescale ();
	}

	void Rescale(){
		var scale = Screen.height/scaleHeight;
		this.rectTransform ().localScale = new Vector3 (scale, scale, 1);
	}

}

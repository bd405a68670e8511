/*
 * Resets this RectTransform's sizeDelta to the screen size every 2 seconds, starting after 0.1 s.
 */
using UnityEngine;

public class ResizePanelBehavior : MonoBehaviour {


	void Awake(){
		InvokeRepeating ("ResizePanel", 0.1f, 2f);
	}

	void ResizePanel () {
		
		RectTransform rt = gameObject.GetComponent<RectTransform>();
		rt.sizeDelta = new Vector2 (Screen.width, Screen.height); 
	}

}

using UnityEngine;

public class Rotare : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Rotate ();
	}

	void Rotate(){
		// Spins about the local Y axis at 20 degrees per second, whatever the frame rate.
		transform.Rotate(0.0f, 20*Time.deltaTime, 0.0f);
	}
}

/*
 * Shows Everyplay status in three Text fields. Support and recording support are read again every
 * frame in Update, while recording readiness changes only when Everyplay raises ReadyForRecording.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class EveryplayTest : MonoBehaviour {

	public Text isSupported;
	public Text recordingIsSupported;
	public Text readyForRecording;

	// Use this for initialization
	void Start () {
		Everyplay.ReadyForRecording += OnReadyForRecording;
	}

	/// <summary>
	/// Unsubscribes the handler added in Start, so the static event stops calling into a destroyed
	/// object.
	/// </summary>
	void OnDestroy () {
		Everyplay.ReadyForRecording -= OnReadyForRecording;
	}

	// Update is called once per frame
	void Update () {
		InitStatuses ();
	}

	public void OnReadyForRecording(bool enabled){
		if (enabled) {
			readyForRecording.text = "ready for recording";
		} else {
			readyForRecording.text = "not ready for recording";
		}
	}

	void InitStatuses(){
		if (Everyplay.IsSupported ()) {
			isSupported.text = "every play is supported";
		} else {
			isSupported.text = "every play is NOT supported";
		}
		if (Everyplay.IsRecordingSupported ()) {
			recordingIsSupported.text = "recording is supported";
		} else {
			recordingIsSupported.text = "recording is NOT supported";
		}

	}
}

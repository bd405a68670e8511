/*
 * Drives a shutter effect by resizing a square Image between zero and Screen.height +
 * Screen.width, either at once or through a DOTween tween, and shows the background object while
 * open. Shutting hides the background at the end, and opening shows it first. Awake sets the open
 * size unless Shut or Open has already set initCompleted.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CameraSecondaryShutterController : MonoSingleton<CameraSecondaryShutterController> {

	Image img;
	private float initialSize;
	private bool initCompleted = false;

	public GameObject shutterGO;
	public GameObject backgroudGO;

	void Awake () {
		// Side length of the fully open square, e.g. 1920 + 1080 = 3000.
		initialSize = Screen.height + Screen.width;
		if (!initCompleted) {
			Init ();
		}
	}

	Image Img{
		get{ 
			if (img == null) {
				img = GetComponent<Image>();
			}
			return img;
		}
	}


	void Init(){
		Img.rectTransform.sizeDelta = new Vector2(initialSize, initialSize);

	}

	public void Shut(){
		initCompleted = true;
		Img.rectTransform.sizeDelta = new Vector2(0, 0);
		Deactivate ();
	}

	public void Shut(float duration){
		DOTween.To (s => ShutterSize = s, ShutterSize, 0f, duration).OnComplete(Deactivate);
	}

	public void Activate(){
		backgroudGO.SetActive (true);
	}

	public void Deactivate(){
		backgroudGO.SetActive (false);
	}

	private float ShutterSize{
		get{ 
			return Img.rectTransform.sizeDelta.x;
		}
		set{
			Img.rectTransform.sizeDelta = new Vector2(value, value);
		}
	}

	public void Open(bool activate = true){
		if (activate) {
			Activate ();
		}
		initCompleted = true;
		Img.rectTransform.sizeDelta = new Vector2(initialSize, initialSize);
	}

	public void Open(float duration){
		Activate ();
		DOTween.To (s => ShutterSize = s, ShutterSize, initialSize, duration);
	}
}

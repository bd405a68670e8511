/*
 * Drives a shutter effect by resizing a square Image between zero and Screen.height +
 * Screen.width, either at once or through a DOTween tween. Awake sets the open size unless Shut or
 * Open has already set initCompleted.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class CameraShutterController : MonoSingleton<CameraShutterController> {

	Image img;
	 private float initialSize;
	private bool initCompleted = false;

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
	}

	public void Shut(float duration){
		DOTween.To (s => ShutterSize = s, ShutterSize, 0f, duration);
	}

	/// <summary>
	/// The tweens go through this property, and reading only the width is enough because the setter
	/// keeps the rect square.
	/// </summary>
	private float ShutterSize{
		get{ 
			return Img.rectTransform.sizeDelta.x;
		}
		set{
			Img.rectTransform.sizeDelta = new Vector2(value, value);
		}
	}

	public void Open(){
		initCompleted = true;
		Img.rectTransform.sizeDelta = new Vector2(initialSize, initialSize);
	}

	public void Open(float duration){
		DOTween.To (s => ShutterSize = s, ShutterSize, initialSize, duration);
	}
}

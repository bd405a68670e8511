/*
 * Sizes an Image's RectTransform to the screen while keeping the aspect ratio of its sprite
 * texture. With crop it fills the screen and lets one side overflow; without crop it fits inside
 * and leaves bars on one axis. Awake applies this once when autoresize is set, ResizeImage applies
 * it again later, and FitImage forces the width, the height or both to the screen size.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizeToFitScreenBehavior : MonoBehaviour {

	private Image img;
	public bool cropImage = true;
	public bool autoresize = true;

    void Awake(){
        if(autoresize)
        {
            img = GetComponent<Image>();
            float spriteWidth = img.sprite.texture.width;
            float spriteHeight = img.sprite.texture.height;
            
            SetImageAspectRatio(spriteWidth, spriteHeight, cropImage);
        }
        


	}

	private int screenWidth{
		get{ return Screen.width; }
	}

	private int screenHeight{
		get{ return Screen.height; }
	}

	public void FitImage(bool fitHorisontal, bool fitVertical){
		
		// The Image is fetched on each call, so FitImage also works with autoresize off, when
		// Awake never set img.
		img = GetComponent<Image>();
		float spriteWidth = img.sprite.texture.width;
		float spriteHeight = img.sprite.texture.height;

		if (fitHorisontal && !fitVertical) {
			SetResolutionVertical(spriteWidth, spriteHeight);
		} else if(!fitHorisontal && fitVertical){
			SetResolutionHorisontal(spriteWidth, spriteHeight);
		} else{
			img.rectTransform.sizeDelta = new Vector2(screenWidth, screenHeight);
		}
	}

	public void ResizeImage(bool crop = false){
		if (img == null) {
			img = GetComponent<Image> ();	
		}
		float spriteWidth = img.sprite.texture.width;
		float spriteHeight = img.sprite.texture.height;

		SetImageAspectRatio (spriteWidth, spriteHeight, crop);
	}

	void SetImageAspectRatio(float imgWidth, float imgHeight, bool crop = false){
		// Example: a 2000x1000 texture on a 1000x1000 screen gives factors 2 and 1. With crop the
		// height becomes 1000 and the width 2000; without crop the width becomes 1000 and the
		// height 500.
		float widthFactor = imgWidth / screenWidth;
		float heightFactor = (float)img.sprite.texture.height / screenHeight;
       
        

        
        if (crop) {
			if (widthFactor > heightFactor) {
				SetResolutionHorisontal(imgWidth, imgHeight);
			} else {
				SetResolutionVertical(imgWidth, imgHeight);
			}

		} else {
			if (widthFactor > heightFactor) {
				SetResolutionVertical(imgWidth, imgHeight);
			} else {
				SetResolutionHorisontal(imgWidth, imgHeight);
			}
		}
	}


	void SetResolutionHorisontal(float imgWidth, float imgHeight){
		float newWidth = screenHeight * (imgWidth / imgHeight);
		img.rectTransform.sizeDelta = new Vector2 (newWidth, screenHeight);
	}

	void SetResolutionVertical(float imgWidth, float imgHeight){
		float newHeight = screenWidth / (imgWidth / imgHeight);
		img.rectTransform.sizeDelta = new Vector2 (screenWidth, newHeight);
	}

}

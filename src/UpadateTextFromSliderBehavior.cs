/*
 * Copies slider.value into text every 0.2 s, using format; for example, "0.0" shows 3.14 as 3.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpadateTextFromSliderBehavior : MonoBehaviour

{
	public string format;
	public Text text;
	public Slider slider;

	void Awake(){
		InvokeRepeating ("UpdateValue", 0.3f, 0.2f);
	}

	void UpdateValue(){
		text.text = slider.value.ToString (format);
	}

}

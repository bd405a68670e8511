/*
 * Plain serializable data holding image fit flags and two integer corner positions.
 */
using UnityEngine;

[System.Serializable]
public class ImageSettings {
	public bool fitVertical;
	public bool fitHorisontal;
	public bool customSize;
	public int lbCornerX;
	public int lbCornerY;
	public int rtCornerX;
	public int rtCornerY;
}

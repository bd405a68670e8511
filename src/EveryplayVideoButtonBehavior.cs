/*
 * A list button for one Everyplay video. Init or InitWithAuthor fills in the title and either the
 * duration or the author from the video dictionary, then starts a coroutine that downloads the
 * thumbnail into a sprite. A click plays the stored dictionary through Everyplay. Open and Close
 * run the panel motion, optionally after a delay, and when the close motion ends the button
 * destroys itself, which also frees the thumbnail texture.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EveryplayVideoButtonBehavior : MonoBehaviour {

	public Dictionary<string, object> Video { get; set;}
	public EMOpenCloseMotion panelMotion;


	public Image tumbNailImage;
	public Text videoTitle;
	public Text videoLenght;
	public Text videoDate;

	Texture2D tumbNailTexture;

	// Use this for initialization
	void Start () {
		panelMotion.onCloseEnd.AddListener(OnCloseEnd);
		var btn = GetComponent<Button> ();
		// The button is clickable only if RecordHelper.CanPlayVideos was true at Start; the value
		// is not checked again later.
		btn.interactable = RecordHelper.CanPlayVideos;
	}

	public void Init(Dictionary<string, object> video){
		Video = video;
		if (videoTitle != null) {
			videoTitle.text = String.IsNullOrEmpty (Convert.ToString (video ["title"])) 
				? "NA"
				: BuildTitle (video);
		}
		if (videoLenght != null) {
			videoLenght.text = ReadableTime(Convert.ToString (video ["duration"]));
		}
		LoadTumbnailImage (Convert.ToString (video ["preview_thumbnail"]));
	}

	public void InitWithAuthor(Dictionary<string, object> video){
		Video = video;
		if (videoTitle != null) {
			videoTitle.text = String.IsNullOrEmpty (Convert.ToString (video ["title"])) 
				? "NA"
				: BuildTitle (video);
		}
		if (videoLenght != null) {
			videoLenght.text = GetUserName(video["user"] as Dictionary<string, object>);
		}
		LoadTumbnailImage (Convert.ToString (video ["preview_thumbnail"]));
	}

	string BuildTitle(Dictionary<string, object> video){
		// The title is the metadata "Prank" entry, a space, then created_at reformatted as
		// yyyy-MM-dd HH:mm:ss; a missing Prank entry leaves a leading space.
		var date = DateTime.Parse(video ["created_at"].ToString ()).ToString ("yyyy-MM-dd HH:mm:ss");
		return String.Format ("{0} {1}", GetMetadata (video["metadata"], "Prank"), date);
	}

	string GetUserName(Dictionary<string, object> data){
		return String.Format("By: {0}", data["username"]);
	}

	string GetMetadata(object obj, string key){
		var dict = obj as Dictionary<string, object>;
		// Empty string when the metadata has no entry for the key.
		return dict.ContainsKey(key) ? Convert.ToString(dict[key]) : String.Empty;
	}

	string ReadableTime(string time){
		// The duration is read as milliseconds. The label shows minutes, seconds, then
		// milliseconds, and hours are dropped: 75500 gives Time: 1:15:500.
		TimeSpan interval = TimeSpan.FromMilliseconds(double.Parse(time));

		return String.Format ("Time: {0:D1}:{1:D2}:{2:D2}", interval.Minutes, interval.Seconds, interval.Milliseconds);
	}

	void LoadTumbnailImage(string url){
		StartCoroutine (coDownloadImage (url));
	}

	IEnumerator coDownloadImage (string imageUrl) {
		WWW www = new WWW(imageUrl);
		yield return www;

		// Each read of www.texture makes a new texture, so it is read once and released.
		Texture2D downloaded = www.texture;
		Texture2D texture = tumbNailTexture = new Texture2D (downloaded.width, downloaded.height, TextureFormat.DXT1, false);
		Destroy (downloaded);

		www.LoadImageIntoTexture (texture);

		www.Dispose ();

		www = null;

		if (texture != null) {
			tumbNailImage.sprite = Sprite.Create (texture, new Rect (new Vector2 (0, 0), new Vector2 (texture.width, texture.height)), new Vector2 (0.5f, 0.5f));
		}
	}

	public void VideoClick(){
		Everyplay.PlayVideoWithDictionary (Video);
	}

	public void Open(float delay){
		// Invoke calls the parameterless Open by name after delay seconds.
		Invoke ("Open", delay);
	}

	public void Open(){
		panelMotion.Open (false);
	}

	public void Close(float delay){
		Invoke ("Close", delay);
	}

	public void Close(){
		panelMotion.Close (false);
	}

	void OnCloseEnd(string arg){
		Destroy (gameObject);
	}

	void OnDestroy(){
		// The thumbnail texture is created in code, so it is destroyed here together with the
		// button.
		if (tumbNailTexture != null)
			Destroy (tumbNailTexture);
	}
}

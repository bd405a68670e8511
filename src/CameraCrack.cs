/*
 * Plays the broken-screen prank. On its start message it vibrates, shows a crack and broken image,
 * and grabs the whole screen into a frozen picture a couple of frames later. Each visual has an r_
 * twin; the r_ crack and broken image are turned on only while enableCameraRecord is true. Two
 * taps within doubleClickDelayMS hide everything, restore the live camera, stop recording, charge
 * the prank price and may offer the video preview.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CameraCrack : MonoBehaviour 
{

    public GameObject crack;
    public Image snapImage;
    public Image brokenImage;

    public GameObject r_crack;
    public Image r_snapImage;
    public Image r_brokenImage;

    public Image solidBackgroundImage;
    public Image r_snapShotImg;
    public GameObject r_prankOverlay;
    public GameObject r_imagePreviewGUI;

    public GameObject cameraGUI;
    public Camera cam;

    /// <summary>
    /// When false, the webcam is not paused, the HUD camera is not shown and the r_ crack stays
    /// off. PrankInit sets it and CameraCrackPrankShow clears it.
    /// </summary>
    private bool enableCameraRecord = true;

    /// <summary>
    /// Largest gap in milliseconds between two CameraCrackHide calls that still counts as a double
    /// tap.
    /// </summary>
    public double doubleClickDelayMS = 300f;
    /// <summary>
    /// MinValue makes the first tap, and the first after a completed double tap, always count as a
    /// single tap.
    /// </summary>
    private DateTime previousClick = DateTime.MinValue;
    private Texture2D snapTex;

    void Awake()
    {
        Messenger.AddListener("BrokenScreen_Init", PrankInit);
        Messenger.AddListener("BrokenScreen_Start", CameraCrackShow);
    }

    public void PrankInit()
    {
        enableCameraRecord = true;
    }

    public void CameraCrackPrankShow()
    {
        enableCameraRecord = false;
        CameraCrackShow();
    }
    
    /// <summary>
    /// The objects switched below are in place before the coroutine reads the screen. The capture
    /// therefore shows the crack, the broken image and the still-visible camera GUI, with snapImage
    /// hidden so an earlier capture is not layered in.
    /// </summary>
    protected void CameraCrackShow () 
    {
        if(enableCameraRecord == true)
        {
             MonoSingleton<WebCamUI>.Instance.Pause();
        }
       

        StartCoroutine(SnapImage());
        Vibrate();
        solidBackgroundImage.enabled = false;

        crack.SetActive(true);
        brokenImage.gameObject.SetActive(true);
        snapImage.gameObject.SetActive(false);

        if(enableCameraRecord == true)
        {
            r_crack.SetActive(true);
            r_brokenImage.gameObject.SetActive(true);
            r_snapImage.gameObject.SetActive(false); 
        }

        // The thumbnail is requested in this frame, before the screen grab has happened.
        MonoSingleton<RecordController>.Instance.TakeThumbnail();
       
    }

    IEnumerator SnapImage()
    {        
        // Two end-of-frame waits let the newly activated objects render, and ReadPixels at end of
        // frame reads the finished screen.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        // A new full-screen texture is made on each capture; the last capture's one is released.
        if (snapTex != null)
            Destroy(snapTex);
        Texture2D tex = snapTex = new Texture2D(Screen.width, Screen.height);
        tex.ReadPixels (new Rect (0f, 0f, Screen.width, Screen.height), 0, 0);
        tex.Apply();

        // Both images show the one texture through separate sprites pivoted at the centre.
        snapImage.sprite = Sprite.Create(tex, new Rect(new Vector2(0f, 0f), new Vector2(tex.width, tex.height)), new Vector2(0.5f, 0.5f));
        snapImage.gameObject.SetActive(true);
        r_snapImage.sprite = Sprite.Create(tex, new Rect(new Vector2(0f, 0f), new Vector2(tex.width, tex.height)), new Vector2(0.5f, 0.5f));
        r_snapImage.gameObject.SetActive(true);

        // With the GUI and r_crack hidden, only the frozen picture, which already contains the
        // crack, is left over the solid background.
        cameraGUI.SetActive(false);
        r_crack.SetActive(false);

        solidBackgroundImage.enabled = true;
        
        if(enableCameraRecord == true)
        {
            MonoSingleton<WebCamUI>.Instance.ShowHudCamera(true);
        }

    }

    /// <summary>
    /// A single tap only arms the timer. The second tap within the window also hides the r_
    /// snapshot, overlay and preview GUI and deactivates the secondary shutter.
    /// </summary>
    public void CameraCrackHide()
    {   
        if(CheckIfdoubleClick() == false) 
        {
            return;
        }

        solidBackgroundImage.enabled = false;

        crack.SetActive(false);
        r_crack.SetActive(false);

        snapImage.gameObject.SetActive(false);
        r_snapImage.gameObject.SetActive(false);
        brokenImage.gameObject.SetActive(false);
        r_brokenImage.gameObject.SetActive(false);

        r_snapShotImg.gameObject.SetActive(false);
        r_prankOverlay.SetActive(false);
        r_imagePreviewGUI.SetActive(false);
        MonoSingleton<CameraSecondaryShutterController>.Instance.Deactivate();
        MonoSingleton<WebCamUI>.Instance.HideHudCamera();
        MonoSingleton<WebCamUI>.Instance.ShowFirstCamera();

        MonoSingleton<UIController>.Instance.ShowCameraGUI();


        // Recording stops before PreviewVideo, which only offers a preview once a recording
        // exists.
        MonoSingleton<RecordController>.Instance.StopRecordingSession();
        PurchaseHelper.PayForPrank (StaticRepository.defaultPrankPrice);

        MonoSingleton<CameraController>.Instance.PreviewVideo();

    }

    /// <summary>
    /// Example with 300 ms: a tap at 0 ms follows MinValue, so it stores the time and returns
    /// false. A tap at 200 ms returns true and resets to MinValue, so a third tap starts over.
    /// </summary>
    private bool CheckIfdoubleClick() 
    {
        TimeSpan sinceLastClick = new TimeSpan(DateTime.Now.Ticks - previousClick.Ticks);

        if(sinceLastClick.TotalMilliseconds > doubleClickDelayMS)
        {
            previousClick = DateTime.Now;
            return false;
        }
        else
        {
            previousClick = DateTime.MinValue;
            return true;
        } 
    }

    private void Vibrate()
    {
        VibrationManager.Vibrate((int)StaticRepository.VibrationLength);
    }

    void OnDestroy()
    {
        Messenger.Clear();
    }
  
}

/*
 * Connects the app to Everyplay recording. Awake subscribes to Everyplay events and creates a
 * thumbnail texture sized to the screen's aspect ratio, which Everyplay writes into. Start sets
 * the maximum recording length and asks for FaceCam microphone permission; when permission is
 * granted, an audio-only session starts. Stopping a recording attaches metadata with a freshly
 * generated GUID, which is also stored in StaticRepository. It then wraps the thumbnail texture in
 * a sprite. When an upload starts, fun points are awarded for the first upload of the day. When an
 * upload completes, the last stored GUID is used to find the Everyplay user id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VoxelBusters.NativePlugins;
using EveryplayMiniJSON;

public class RecordController : MonoSingleton<RecordController> {

    
    private Texture2D myThumbnailTexture;
    private Sprite myThumbnailSprite;

    private int thumbnailWidth = 360;
    private int thumbnailHeight = 200;
    bool thumbnailReady = false;
    bool isRecording = false;

    /// <summary>
    /// Stays null until Everyplay raises ReadyForRecording.
    /// </summary>
    bool? recordingIsSupported = null;

    void Start()
    {
        SetMaxRecordTime();

        // Subscribe to on ready for recording event
        Everyplay.ReadyForRecording += OnReadyForRecording;

        Everyplay.FaceCamRecordingPermission += CheckForRecordingPermission;
        Everyplay.FaceCamRequestRecordingPermission();
    }

    void Awake()
    {
        Everyplay.RecordingStarted += RecordingStartedDelegate;
        Everyplay.RecordingStopped += RecordingStoppedDelegate;
        Everyplay.UploadDidStart += Everyplay_UploadDidStart;
        Everyplay.UploadDidComplete += Everyplay_UploadDidComplete;
        
        // Width stays at 360 and height follows the aspect ratio. For a 1080x1920 screen the ratio
        // is 1.7778, so the height is RoundToInt(640.0) = 640, replacing the initial 200.
        var deviceScreenRatio = (float)Screen.height / Screen.width;
        thumbnailHeight = Mathf.RoundToInt(thumbnailWidth * deviceScreenRatio);
        myThumbnailTexture = new Texture2D(thumbnailWidth, thumbnailHeight, TextureFormat.RGBA32, false);
        myThumbnailTexture.wrapMode = TextureWrapMode.Clamp;
        // Everyplay receives the texture by its native id and size. The texture must stay alive
        // until OnDestroy clears the target.
        Everyplay.SetThumbnailTargetTextureId(myThumbnailTexture.GetNativeTextureID());
        Everyplay.SetThumbnailTargetTextureWidth(thumbnailWidth);
        Everyplay.SetThumbnailTargetTextureHeight(thumbnailHeight);
    }

    void Everyplay_UploadDidComplete(int videoId)
    {
        VideoUploadComplete(videoId);
    }

    void Everyplay_UploadDidStart(int videoId)
    {
        VideoUploadStart(videoId);
    }

    public static void VideoUploadStart(int videoId)
    {
        // First video of the day
        if (StaticRepository.LastVideoUploadedTime.Date != DateTime.Now.Date)
        {
            // The balance is passed through NullIfNegativeFunBalance before the reward is added.
            StaticRepository.NullIfNegativeFunBalance();
            StaticRepository.FunPoints += StaticRepository.rewardPublishVideo;
        }

        // The timestamp is updated on every upload, so only the first upload on each calendar day
        // earns the reward.
        StaticRepository.LastVideoUploadedTime = DateTime.Now;
        StaticRepository.AddVideo(videoId);
    }

    public static void VideoUploadComplete(int videoId)
    {
        // Don't update when user id is already known
        if (!string.IsNullOrEmpty(StaticRepository.EveryplayUserId))
            return;

        // Without a stored GUID there is nothing to search for. A toast appears only in test mode.
        if (StaticRepository.UploadedVideosGUID == null || StaticRepository.UploadedVideosGUID.Count == 0)
        {
            if (StaticRepository.testMode)
            {
                NPBinding.UI.ShowToast("StaticRepository.UploadedVideosGUID is empty", eToastMessageLength.LONG);
            }

            return;

        }

        // The most recently added GUID belongs to the latest stopped recording, because
        // SetMetadata adds one on each stop.
        var lastGUID = StaticRepository.UploadedVideosGUID[StaticRepository.UploadedVideosGUID.Count - 1];

        ExtratUserIdByVideoGUID(lastGUID);
    }

    static void ExtratUserIdByVideoGUID(string guid)
    {
        // Placeholders: {0} game id, {1} GUID metadata filter, {2} offset, {3} limit. The offset
        // is 0 and the limit is 1, sorted newest first, so at most one video is asked for.
        string searchPattern = "/search?{1}&type=video&game_id={0}&offset={2}&limit={3}&sort=created_at:desc";
        string metadataFilterQuery = string.Format("filter=metadata.GUID:{0}", guid);
        string url = string.Format(searchPattern,
                                    StaticRepository.everyplayGameId,
                                    metadataFilterQuery,
                                    0,
                                    1);


        // Get the user id
        Everyplay.MakeRequest("get", url, null, delegate (string data)
        {
            // A reply that is not a JSON array becomes null here, and
            // SetUserNameFromVideosMetadata then ignores it.
            var arrayOfVideos = Json.Deserialize(data) as List<object>;
            SetUserNameFromVideosMetadata(arrayOfVideos);
        }, delegate (string error)
        {
            NPBinding.UI.ShowToast(string.Format("Can not Get User detail: {0}", error), eToastMessageLength.LONG);
        });
    }

    static void SetUserNameFromVideosMetadata(List<object> videos)
    {
        // Only a result with exactly one video is used. Zero or several matches leave the user id
        // unset.
        if (videos != null && videos.Count == 1)
        {
            var video = videos[0] as Dictionary<string, object>;

            if (video == null)
                return;

            // When the key is missing, Convert.ToString(null) gives an empty string, which the
            // next check skips.
            var userId = Convert.ToString(video.ContainsKey("user_id") ? video["user_id"] : null);

            if (!string.IsNullOrEmpty(userId))
            {
                StaticRepository.EveryplayUserId = userId;                
            }
        }
    }

    void CheckForRecordingPermission(bool granted)
    {
        if (granted)
        {
            Debug.Log("Microphone access was granted");
            RecordAudioOnly();
        }
        else
        {
            Debug.Log("Microphone access was DENIED");
        }
    }

    // OnRecordingStarted delegate, called when the recording has started
    public void RecordingStartedDelegate()
    {
        Debug.Log("Recording was started");
        StaticRepository.EveryplayRecordExists = true;
    }

    // OnRecordingStopped delegate, called when the recording has stopped
    public void RecordingStoppedDelegate()
    {
        Debug.Log("Recording ended");
    }

    // OnReadyForRecording delegate, called when the ready for recording state changes
    public void OnReadyForRecording(bool enabled)
    {
        // The value is stored both locally and in StaticRepository.
        StaticRepository.RecordingIsSupported = recordingIsSupported = enabled;
    }

    public  bool IsRecording()
    {

        // A paused recording reports as not recording; ToggleRecordingSession asks Everyplay itself,
        // so it stops a paused recording.
        if (Everyplay.IsPaused())
            return false;

        return Everyplay.IsRecording();
    }

    public void ToggleRecordingSession()
    {
        if (Everyplay.IsRecording())
        {
            StopRecordingSession();
        }
        else
        {
            StartRecordingSession();
        }
    }

    public void StartRecordingSession()
    {

        // The age check runs first, so underage users never start a recording.
        if (!ValidateRecordPermission())
            return;

        // Check that we are not recording already
        if (!Everyplay.IsRecording())
        {
            Everyplay.StartRecording();
        }
    }

    public void StopRecordingSession()
    {
        StopRecording();
    }

    // Stops the recording and stores its metadata and thumbnail
    public void StopRecording()
    {
        // Nothing happens when no recording is running, so the OnDestroy call needs no check of
        // its own.
        if (Everyplay.IsRecording())
        {
            Everyplay.StopRecording();
            // Each stop generates a new GUID through GetGUID and stores it for later upload
            // lookups.
            SetMetadata();
            UpdateTumbnailSprite();
        }
    }

    public static void PreviewRecord()
    {
        Everyplay.PlayLastRecording();
    }

    public void TakeThumbnail(float delay)
    {
        // TakeThumbnail is scheduled by name after delay seconds. The capture happens only if
        // recording is still running at that moment.
        Invoke("TakeThumbnail", delay);
    }

    public void TakeThumbnail()
    {
        if (Everyplay.IsRecording())
        {
            Everyplay.TakeThumbnail();
        }
    }

    void UpdateTumbnailSprite()
    {
        // A new sprite is made over the same texture on each stop, with a bottom-left pivot, and
        // is published as the last thumbnail.
        myThumbnailSprite = Sprite.Create(myThumbnailTexture, new Rect(0, 0, thumbnailWidth, thumbnailHeight), new Vector2(0, 0));
        StaticRepository.LastRecordTumbnail = myThumbnailSprite;
    }

    public static void SetMaxRecordTime()
    {
        Everyplay.SetMaxRecordingMinutesLength(StaticRepository.recordingMinutesLength);
    }

    public static bool IsSupported()
    {
        if (Everyplay.IsSupported())
        {
            // Recording counts as supported only when Everyplay is supported and reports recording
            // support.
            return Everyplay.IsRecordingSupported();
        }

        return false;
    }

    public static bool IsRecordingPermissionGranted()
    {

        return Everyplay.FaceCamIsRecordingPermissionGranted();
    }

    public static bool IsAudioRecordingSupported()
    {
        return Everyplay.FaceCamIsAudioRecordingSupported();
    }

    public void RecordAudioOnly()
    {
        Everyplay.FaceCamSetAudioOnly(true);
        Everyplay.FaceCamStartSession();
    }

    void SetMetadata()
    {
        Everyplay.SetMetadata(new Dictionary<string, object>()
        {
            {"Title", string.Format("Camera Prank -{0} -{1} -{2}", UserName, LocalisationService.GetText(PrankName), Date)},
            {"UserName", UserName},
            {"Date", Date},
            {"Prank", LocalisationService.GetText(PrankName)},
            {"GUID", GetGUID()}
        });
    }

    /// <summary>
    /// Generates a new GUID, which is both embedded in the video metadata and stored, so
    /// VideoUploadComplete can later search for the video by it.
    /// </summary>
    string GetGUID()
    {
        var guid = Convert.ToString(System.Guid.NewGuid());
        StaticRepository.AddVideoGuid(guid);
        return guid;
    }

    string UserName
    {
        get
        {

            // The Everyplay user id, once known, takes priority over the locally stored name.
            var everyplayUserId = StaticRepository.EveryplayUserId;

            if (!string.IsNullOrEmpty(everyplayUserId))
                return everyplayUserId;

            return StaticRepository.UserName;
        }
    }

    string PrankName
    {
        get
        {
            return StaticRepository.SelectedPrank;
        }
    }

    string Date
    {
        get
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }
    }

    bool ValidateRecordPermission()
    {
        // The comparison is strict: an age equal to defaultAgeLimit is refused.
        return StaticRepository.UserAge > StaticRepository.defaultAgeLimit;
    }

    void OnDestroy()
    {
        Everyplay.RecordingStarted -= RecordingStartedDelegate;
        Everyplay.RecordingStopped -= RecordingStoppedDelegate;
        Everyplay.UploadDidStart -= Everyplay_UploadDidStart;
        Everyplay.UploadDidComplete -= Everyplay_UploadDidComplete;
        Everyplay.ReadyForRecording -= OnReadyForRecording;
        Everyplay.FaceCamRecordingPermission -= CheckForRecordingPermission;
        // The thumbnail target is cleared before the texture owner goes away, and any running
        // recording is stopped last.
        Everyplay.SetThumbnailTargetTexture(null);
        StopRecording();
    }
}

/// <summary>
/// CanRecordVideos asks only about recording support, while RecordController.IsSupported also
/// requires general Everyplay support.
/// </summary>
public static class RecordHelper
{
    public static bool CanPlayVideos
    {
        get
        {
            return Everyplay.IsSupported();
        }
    }


    public static bool CanRecordVideos
    {
        get
        {
            return Everyplay.IsRecordingSupported() ;

        }
    }
}

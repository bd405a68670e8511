// Stand-in for the Everyplay video service (no service here): recording state, a sharing modal that uploads at once to a stand-in account, and a search over the stored videos; written from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Everyplay
{
    /// <summary>A video stored by the service.</summary>
    public class Video
    {
        public int Id;
        public string Title;
        public long Duration = 1000; // ms
        public DateTime CreatedAt = DateTime.Now;
        public Dictionary<string, object> Metadata = new Dictionary<string, object>();
        public string UserId;
        public string UserName;
        public int LikesCount;
        public string PreviewThumbnail { get { return "thumb://" + Id; } }
    }

    /// <summary>A finished recording, waiting to be shared.</summary>
    public class Recording
    {
        public long Duration; // ms
        public Dictionary<string, object> Metadata = new Dictionary<string, object>();
        public int Thumbnails;
        public int UploadedAs; // video id, 0 until shared
    }

    public const string AccountUserId = "1001";
    public const string AccountUserName = "camera_user";

    // For tests and the host.
    public static bool Supported, RecordingSupported, Paused;
    public static List<Video> Videos;
    public static List<string> Played;
    public static Recording LastRecording;
    public static int ThumbnailsTaken, MaxRecordingMinutes;
    public static long ThumbnailTextureId;
    public static int ThumbnailWidth, ThumbnailHeight;
    public static Texture2D ThumbnailTexture;
    public static bool FaceCamPermissionGranted, FaceCamAudioOnly, FaceCamSessionStarted;

    static bool recording;
    static float recordingStart;
    static int thumbnailsThisRecording, nextId;
    static Dictionary<string, object> metadata;

    public static event Action RecordingStarted;
    public static event Action RecordingStopped;
    public static event Action<bool> FaceCamRecordingPermission;
    public static event Action<int> UploadDidStart;
    public static event Action<int> UploadDidComplete;

    static Action<bool> readyForRecording;
    /// <summary>Each subscriber hears at once whether recording is ready: it is when recording is supported.</summary>
    public static event Action<bool> ReadyForRecording
    {
        add { readyForRecording += value; if (value != null) value(IsRecordingSupported()); }
        remove { readyForRecording -= value; }
    }

    static Everyplay()
    {
        Clear();
        Engine.Resetting += Clear;
    }

    static void Clear()
    {
        Supported = RecordingSupported = true;
        Paused = recording = false;
        Videos = new List<Video>();
        Played = new List<string>();
        LastRecording = null;
        ThumbnailsTaken = MaxRecordingMinutes = thumbnailsThisRecording = 0;
        ThumbnailTextureId = 0;
        ThumbnailWidth = ThumbnailHeight = 0;
        ThumbnailTexture = null;
        FaceCamPermissionGranted = FaceCamAudioOnly = FaceCamSessionStarted = false;
        metadata = new Dictionary<string, object>();
        nextId = 1;
        RecordingStarted = RecordingStopped = null;
        FaceCamRecordingPermission = null;
        UploadDidStart = UploadDidComplete = null;
        readyForRecording = null;
    }

    public static bool IsSupported() { return Supported; }
    public static bool IsRecordingSupported() { return RecordingSupported; }
    public static bool IsRecording() { return recording; }
    public static bool IsPaused() { return recording && Paused; }

    public static void StartRecording()
    {
        if (recording) return;
        recording = true;
        Paused = false;
        recordingStart = Time.time;
        thumbnailsThisRecording = 0;
        metadata = new Dictionary<string, object>();
        Engine.Report("[everyplay] recording started");
        if (RecordingStarted != null) RecordingStarted();
    }

    public static void StopRecording()
    {
        if (!recording) return;
        recording = Paused = false;
        LastRecording = new Recording
        {
            Duration = Math.Max(1000L, (long)((Time.time - recordingStart) * 1000)),
            Metadata = new Dictionary<string, object>(metadata),
            Thumbnails = thumbnailsThisRecording
        };
        Engine.Report(string.Format("[everyplay] recording stopped ({0} ms)", LastRecording.Duration));
        if (RecordingStopped != null) RecordingStopped();
    }

    /// <summary>
    /// This stub only counts the thumbnail, both in all and for the recording now running. It draws
    /// nothing into the target texture, id or size set by the setters below.
    /// </summary>
    public static void TakeThumbnail()
    {
        ThumbnailsTaken++;
        thumbnailsThisRecording++;
        Engine.Report(string.Format("[everyplay] thumbnail taken ({0}x{1})", ThumbnailWidth, ThumbnailHeight));
    }

    /// <summary>The metadata of the recording running, or of the last one when none runs.</summary>
    public static void SetMetadata(Dictionary<string, object> data)
    {
        metadata = data == null ? new Dictionary<string, object>() : new Dictionary<string, object>(data);
        if (!recording && LastRecording != null)
            LastRecording.Metadata = new Dictionary<string, object>(metadata);
    }

    public static void SetThumbnailTargetTextureId(int id) { ThumbnailTextureId = id; }
    public static void SetThumbnailTargetTextureWidth(int width) { ThumbnailWidth = width; }
    public static void SetThumbnailTargetTextureHeight(int height) { ThumbnailHeight = height; }
    public static void SetThumbnailTargetTexture(Texture2D texture) { ThumbnailTexture = texture; }
    public static void SetMaxRecordingMinutesLength(int minutes) { MaxRecordingMinutes = minutes; }

    /// <summary>
    /// Permission is granted every time here, and FaceCamRecordingPermission is raised at once with
    /// true. The service asks the device and the user, and their answer can come later and can be
    /// false.
    /// </summary>
    public static void FaceCamRequestRecordingPermission()
    {
        FaceCamPermissionGranted = true;
        Engine.Report("[everyplay] face cam: recording permission granted");
        if (FaceCamRecordingPermission != null) FaceCamRecordingPermission(true);
    }

    public static bool FaceCamIsRecordingPermissionGranted() { return FaceCamPermissionGranted; }
    /// <summary>
    /// This stub always answers true. The service answers for the device it runs on.
    /// </summary>
    public static bool FaceCamIsAudioRecordingSupported() { return true; }
    public static void FaceCamSetAudioOnly(bool audioOnly) { FaceCamAudioOnly = audioOnly; }

    public static void FaceCamStartSession()
    {
        FaceCamSessionStarted = true;
        Engine.Report("[everyplay] face cam session started" + (FaceCamAudioOnly ? " (audio only)" : ""));
    }

    /// <summary>The sharing modal: the user shares the last recording at once under the stand-in account.</summary>
    public static void ShowSharingModal()
    {
        if (LastRecording == null)
        {
            Engine.Report("[everyplay] sharing modal: no recording, nothing shared");
            return;
        }
        if (LastRecording.UploadedAs != 0)
        {
            Engine.Report("[everyplay] sharing modal: the recording is already shared as video " + LastRecording.UploadedAs);
            return;
        }
        var video = AddVideo(AccountUserId, AccountUserName, LastRecording.Metadata, 0, null, LastRecording.Duration);
        LastRecording.UploadedAs = video.Id;
        Engine.Report(string.Format("[everyplay] uploading video {0}: {1}", video.Id, video.Title));
        if (UploadDidStart != null) UploadDidStart(video.Id);
        Engine.Report("[everyplay] uploaded video " + video.Id);
        if (UploadDidComplete != null) UploadDidComplete(video.Id);
    }

    /// <summary>Stores another user's video (tests and the host); its id is given here.</summary>
    public static Video AddVideo(string userId, string userName, Dictionary<string, object> metadata, int likesCount = 0, DateTime? createdAt = null, long durationMs = 1000)
    {
        var video = new Video
        {
            Id = nextId++,
            UserId = userId,
            UserName = userName,
            Metadata = metadata == null ? new Dictionary<string, object>() : new Dictionary<string, object>(metadata),
            LikesCount = likesCount,
            CreatedAt = createdAt ?? DateTime.Now,
            Duration = durationMs
        };
        object title;
        video.Title = video.Metadata.TryGetValue("Title", out title) ? Convert.ToString(title, CultureInfo.InvariantCulture) : null;
        Videos.Add(video);
        return video;
    }

    /// <summary>
    /// This stub shows no player. It only adds an entry to Played, which tests can read.
    /// </summary>
    public static void PlayLastRecording()
    {
        if (LastRecording == null)
        {
            Engine.Report("[everyplay] play last recording: there is none");
            return;
        }
        Played.Add("last recording");
        Engine.Report("[everyplay] play last recording");
    }

    /// <summary>
    /// The "id" is read only to name the entry in Played. No video is looked up, so an unknown or
    /// missing id is still listed, with the id left empty when missing.
    /// </summary>
    public static void PlayVideoWithDictionary(Dictionary<string, object> video)
    {
        object id = null;
        if (video != null) video.TryGetValue("id", out id);
        Played.Add("video " + id);
        Engine.Report("[everyplay] play video " + id);
    }

    /// <summary>
    /// This stub opens no page. It only lists the path in Played.
    /// </summary>
    public static void ShowWithPath(string path)
    {
        Played.Add(path);
        Engine.Report("[everyplay] show " + path);
    }

    /// <summary>
    /// The service's API, answered at once from the stored videos: GET /search with user_id=, filter=metadata.KEY:VALUE,
    /// sort=FIELD:asc|desc (created_at, likes_count, id, duration), offset and limit.
    /// </summary>
    public static void MakeRequest(string method, string url, Dictionary<string, object> data, Action<string> onSuccess, Action<string> onError)
    {
        string error;
        List<Video> found = Search(method, url, out error);
        if (found == null)
        {
            Engine.Report(string.Format("[everyplay] {0} {1} -> error: {2}", method, url, error));
            if (onError != null) onError(error);
            return;
        }
        Engine.Report(string.Format("[everyplay] {0} {1} -> {2} video(s)", method, url, found.Count));
        var answer = found.Select(v => new Dictionary<string, object>
        {
            { "id", v.Id }, { "title", v.Title }, { "duration", v.Duration }, { "preview_thumbnail", v.PreviewThumbnail },
            { "created_at", v.CreatedAt.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture) },
            { "metadata", v.Metadata }, { "user_id", v.UserId },
            { "user", new Dictionary<string, object> { { "id", v.UserId }, { "username", v.UserName } } },
            { "likes_count", v.LikesCount }
        }).ToList();
        if (onSuccess != null) onSuccess(JsonConvert.SerializeObject(answer));
    }

    static List<Video> Search(string method, string url, out string error)
    {
        error = null;
        if (!string.Equals(method, "get", StringComparison.OrdinalIgnoreCase)) { error = "unsupported method " + method; return null; }
        string path = url ?? "", query = "";
        int q = path.IndexOf('?');
        if (q >= 0) { query = path.Substring(q + 1); path = path.Substring(0, q); }
        if (path != "/search") { error = "unknown path " + path; return null; }

        IEnumerable<Video> videos = Videos;
        string sortField = null;
        bool descending = false;
        int offset = 0, limit = int.MaxValue;
        foreach (string part in query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = part.IndexOf('=');
            string key = eq < 0 ? part : part.Substring(0, eq);
            string value = eq < 0 ? "" : Uri.UnescapeDataString(part.Substring(eq + 1));
            switch (key)
            {
                case "user_id":
                    videos = videos.Where(v => v.UserId == value).ToList();
                    break;
                case "filter":
                    int colon = value.IndexOf(':');
                    if (!value.StartsWith("metadata.") || colon < 0) { error = "unsupported filter " + value; return null; }
                    string metaKey = value.Substring(9, colon - 9), metaValue = value.Substring(colon + 1);
                    videos = videos.Where(v => v.Metadata != null && v.Metadata.ContainsKey(metaKey)
                        && Convert.ToString(v.Metadata[metaKey], CultureInfo.InvariantCulture) == metaValue).ToList();
                    break;
                case "sort":
                    string[] sort = value.Split(':');
                    sortField = sort[0];
                    descending = sort.Length > 1 && sort[1] == "desc";
                    if (sort.Length > 1 && sort[1] != "asc" && sort[1] != "desc") { error = "bad sort order " + value; return null; }
                    if (sortField != "created_at" && sortField != "likes_count" && sortField != "id" && sortField != "duration") { error = "unknown sort field " + sortField; return null; }
                    break;
                case "offset":
                case "limit":
                    int number;
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out number)) { error = "bad " + key + " " + value; return null; }
                    if (number < 0) { error = key + " must not be negative"; return null; }
                    if (key == "offset") offset = number; else limit = number;
                    break;
            }
        }
        if (sortField != null)
        {
            Func<Video, IComparable> field =
                sortField == "created_at" ? v => v.CreatedAt :
                sortField == "likes_count" ? v => v.LikesCount :
                sortField == "duration" ? (Func<Video, IComparable>)(v => v.Duration) : v => v.Id;
            videos = descending
                ? videos.OrderByDescending(field).ThenByDescending(v => v.Id)
                : videos.OrderBy(field).ThenBy(v => v.Id);
        }
        return videos.Skip(offset).Take(limit).ToList();
    }
}

namespace EveryplayMiniJSON
{
    /// <summary>JSON text to plain values: List&lt;object&gt;, Dictionary&lt;string, object&gt;, string, long, double, bool, null.</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (string.IsNullOrEmpty(json)) return null;
            try
            {
                using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                    return Plain(JToken.ReadFrom(reader));
            }
            catch (JsonReaderException)
            {
                return null;
            }
        }

        static object Plain(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    var dict = new Dictionary<string, object>();
                    foreach (JProperty p in ((JObject)token).Properties()) dict[p.Name] = Plain(p.Value);
                    return dict;
                case JTokenType.Array:
                    return token.Select(Plain).ToList();
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }
    }
}

/*
 * Lists the current user's Everyplay videos newest first, one page at a time, and offers buttons
 * to open Everyplay, replay or share the last recording, and move to the top-videos screen. Awake
 * subscribes to the static upload start and complete events and forwards them to RecordController;
 * OnDestroy unsubscribes. It also shows the last recording's thumbnail and starts a search for
 * page 0. A search runs only when a user id is stored. It closes the old rows, disables the page
 * buttons and asks for one row more than a page. On a reply it draws at most a page of rows and
 * re-enables the buttons, and the extra row only shows whether a next page exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using EveryplayMiniJSON;
using UnityEngine.SceneManagement;

public class EveryplayBehavior : MonoBehaviour
{
    readonly string defaultBackScene = Scenes.Camera;
    /// <summary>
    /// Last search result as parsed JSON rows; null before the first reply or when the reply is not
    /// a JSON array.
    /// </summary>
    List<System.Object> videos;
    public EMOpenCloseMotion panelMotion;
    public Image recordedVideo;
    public Sprite defaultTumbNail;
    public GameObject gridview;
    public Button nextPage;
    public Button previousPage;
    public Text PageIndexText;
    /// <summary>
    /// Zero-based page, shown to the user as this value plus one.
    /// </summary>
    public int CurrentPageIndex { get; set; }
    bool searchInProgress;
    /// <summary>
    /// Slots are {0} the game id, {1} the user filter, {2} the row offset and {3} the row limit;
    /// results are sorted newest first.
    /// </summary>
    string searchUrl = "/search?{1}&type=video&game_id={0}&offset={2}&limit={3}&sort=created_at:desc";
    /// <summary>
    /// Vertical step between rows in local units.
    /// </summary>
    private int controlHeight = 83;

    void Start()
    {
        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName())
            NavigationController.Push(SceneManager.GetActiveScene().name);

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);
    }

    void Awake()
    {
        Everyplay.UploadDidStart += Everyplay_UploadDidStart;
        Everyplay.UploadDidComplete += Everyplay_UploadDidComplete;
        // Reports upload completion with id 0 when no user id is stored; PerformSearch does
        // nothing until an id exists.
        EnsureEveryplayUserId();
        InitMovieTumbNail();
        // Searches page 0, the default of CurrentPageIndex, without updating the page label.
        PerformSearch();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            CloseScene();
    }

    private void EnsureEveryplayUserId()
    {
        if (string.IsNullOrEmpty(StaticRepository.EveryplayUserId))
            RecordController.VideoUploadComplete(0);
    }

    void Everyplay_UploadDidStart(int videoId)
    {
        RecordController.VideoUploadStart(videoId);
    }

    void Everyplay_UploadDidComplete(int videoId)
    {
        RecordController.VideoUploadComplete(videoId);
    }

    void ResetSearch()
    {
        CurrentPageIndex = 0;
        ShowPageIndex();
        PerformSearch();
    }


    void ShowPageIndex()
    {
        PageIndexText.text = Convert.ToString(CurrentPageIndex + 1);
    }
    public void ChangePageIndex(int i)
    {
        // There is no bound check here; the page buttons' interactable state keeps the index at 0
        // or above and stops it past the last page that has rows.
        CurrentPageIndex += i;
        ShowPageIndex();
        PerformSearch();
    }

    void PopulateButtons()
    {
        if (videos != null)
        {
            // Stops at the page size, so the extra row asked for is never drawn.
            for (int i = 0; i < videos.Count && i < StaticRepository.searchResultPageSize; i++)
            {
                // A row that is not a JSON object is passed on as null.
                var video = videos[i] as Dictionary<string, System.Object>;
                CreateVideoButton(video, i);
            }
        }
    }

    void CreateVideoButton(Dictionary<string, System.Object> video, int index)
    {
        // Row i sits i times 83 units down, so row 3 is at y -249.
        var nPos = new Vector3(0, -index * controlHeight, 0);
        var go = Resources.Load("Prefabs/EveryplayVideo") as GameObject;
        var inst = Instantiate(go, nPos, Quaternion.identity) as GameObject;

        // The parent is set before the anchors and position, so those are read relative to the
        // grid.
        inst.transform.parent = gridview.transform;

        inst.transform.rectTransform().anchorMin = new Vector2(0, 1);
        inst.transform.rectTransform().anchorMax = new Vector2(0, 1);
        // Anchors at the top-left of the grid with the row pivot at its top-right corner.
        inst.transform.rectTransform().pivot = new Vector2(1, 1);

        inst.transform.localScale = new Vector3(1f, 1f, 1f);
        // Set again after parenting because Instantiate placed the row in world space.
        inst.transform.localPosition = nPos;

        EveryplayVideoButtonBehavior builder = inst.GetComponent<EveryplayVideoButtonBehavior>();
        builder.Init(video);
        // Openings are staggered, so row 5 starts after 0.5 seconds.
        builder.Open(index * 0.1f); // Add delay
    }

    void InitMovieTumbNail()
    {
        Sprite img = StaticRepository.LastRecordTumbnail;

        if (img != null)
            recordedVideo.sprite = img;
        else
            recordedVideo.sprite = defaultTumbNail;
    }
    #region Buttons
    public void HelpClick()
    {
        StaticRepository.HelpTabIndex = HelpIndex.Everyplay;
        NavigateToScene(Scenes.Help);
    }

    public void EveryplayClick()
    {
        Everyplay.ShowWithPath("/feed/game");
    }

    public void ReplayLastVideoClick()
    {
        RecordController.PreviewRecord();
    }

    public void ShareVideoClick()
    {
        Everyplay.ShowSharingModal();
    }

    public void ShowTopVideoReplays()
    {
        NavigateToScene(Scenes.EveryplayTop);
    }
    #endregion


    void PerformSearch()
    {
        // Only one request runs at a time; the page buttons are disabled while it runs.
        if (searchInProgress) return;

        if (string.IsNullOrEmpty(StaticRepository.EveryplayUserId)) return;

        // Old rows are closed with staggered delays instead of being removed here.
        ClearChildren();

        searchInProgress = true;
        EnableToggles(!searchInProgress);

        // With a page size of 10 on page index 2, the offset is 20 and the limit is 11.
        string url = string.Format(searchUrl, StaticRepository.everyplayGameId,
                            GetSearchFilter(), StaticRepository.searchResultPageSize * CurrentPageIndex,
                            StaticRepository.searchResultPageSize + 1);

        Everyplay.MakeRequest("get", url, null, (string data) =>
        {
            // A reply that is not a JSON array leaves videos null, so no rows are drawn and Next
            // stays disabled.
            videos = Json.Deserialize(data) as List<System.Object>;
            PopulateButtons();
            searchInProgress = false;
            EnableToggles(!searchInProgress);
        },
        (string error) =>
        {
            // On failure videos keeps the previous result, so Next is enabled or disabled from
            // that result.
            searchInProgress = false;
            ShowSearchError(error);
            EnableToggles(!searchInProgress);
        });
    }

    void ClearChildren()
    {
        var child = gridview.transform.childCount;
        // Walks the children from last to first; the child with the highest index gets the longest
        // close delay.
        for (int i = (child - 1); i >= 0; i--)
        {
            var it = gridview.transform.GetChild(i).gameObject.GetComponent<EveryplayVideoButtonBehavior>();
            it.Close(i * 0.1f);
        }
    }
    void ShowSearchError(string error)
    {
        // friendlyErrors chooses between a localized message and the raw error text.
        if (StaticRepository.friendlyErrors)
            NPBinding.UI.ShowToast(LocalisationService.GetText("MSG_VideosRetrieveFailed"), eToastMessageLength.LONG);
        else
            NPBinding.UI.ShowToast(String.Format("Could not get list of movies. Error: {0}", error), eToastMessageLength.LONG);
    }

    string GetSearchFilter()
    {
        return String.Format("user_id={0}", StaticRepository.EveryplayUserId);
    }

    void EnableToggles(bool enable)
    {
        // Previous is enabled from page 2 onward. Next is enabled when the last result held the
        // row past the page size.
        previousPage.interactable = enable && CurrentPageIndex > 0;
        nextPage.interactable = enable && videos != null && videos.Count > StaticRepository.searchResultPageSize;
    }


    void OnDestroy()
    {
        // The events are static, so a destroyed screen must unsubscribe or it would still be
        // called.
        Everyplay.UploadDidStart -= Everyplay_UploadDidStart;
        Everyplay.UploadDidComplete -= Everyplay_UploadDidComplete;
    }

    public void NavigateToScene(string sceneName)
    {
        NavigationController.Push(sceneName);
        panelMotion.Close();
    }

    public void CloseScene()
    {
        NavigationController.PopSceneName(defaultBackScene);
        panelMotion.Close();
    }
    private void OnCloseEnd(string arg)
    {
        // Loads whatever the earlier push or pop left on top of the stack.
        SceneManager.LoadScene(NavigationController.PeekSceneName(defaultBackScene));
    }
}

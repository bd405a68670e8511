/*
 * Pages through the game's Everyplay videos sorted by likes, with the search filter chosen by a
 * set of toggles. Awake and every toggle change reset to page 0 and search again. Each search
 * closes the old rows and locks the filter toggles and page buttons. It then asks for one row past
 * the page size. On a reply it draws at most a page of rows labelled with authors and unlocks the
 * controls. Escape, Help and the panel's close animation drive navigation through the shared scene
 * stack.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using EveryplayMiniJSON;
using UnityEngine.SceneManagement;

public class EveryplayTopBehavior : MonoBehaviour
{
    readonly string defaultBackScene = Scenes.Everyplay;
    List<System.Object> videos;
    /// <summary>
    /// Each entry pairs a toggle with the query used while it is on; the first entry that is on
    /// wins.
    /// </summary>
    public EveryplayTopSettings[] searchSettings;
    public EMOpenCloseMotion panelMotion;
    public GameObject gridview;
    public Button nextPage;
    public Button previousPage;
    public Text PageIndexText;
    public int CurrentPageIndex { get; set; }
    bool searchInProgress;
    /// <summary>
    /// Same slots as a game-wide search, but sorted by likes, most first.
    /// </summary>
    string searchUrl = "/search?{1}&type=video&game_id={0}&offset={2}&limit={3}&sort=likes_count:desc";
    private int controlHeight = 83;

    void Start()
    {
        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName())
            NavigationController.Push(SceneManager.GetActiveScene().name);

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);
    }

    void Awake()
    {
        // ResetSearch both searches and writes the page label, so the label reads 1 from the
        // start.
        ResetSearch();
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            CloseScene();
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
    /// <summary>
    /// No bound check here; the page buttons' enabled state limits the moves.
    /// </summary>
    public void ChangePageIndex(int i)
    {
        CurrentPageIndex += i;
        ShowPageIndex();
        PerformSearch();
    }

    public void ToggleChanged()
    {
        // A new filter restarts at page 0 so an old offset is not applied to a different result
        // set.
        ResetSearch();
    }

    void PopulateButtons()
    {
        if (videos != null)
        {
            for (int i = 0; i < videos.Count && i < StaticRepository.searchResultPageSize; i++)
            {
                var video = videos[i] as Dictionary<string, System.Object>;
                CreateVideoButton(video, i);
            }
        }
    }

    void CreateVideoButton(Dictionary<string, System.Object> video, int index)
    {
        var nPos = new Vector3(0, -index * controlHeight, 0);
        var go = Resources.Load("Prefabs/EveryplayVideo") as GameObject;
        var inst = Instantiate(go, nPos, Quaternion.identity) as GameObject;

        inst.transform.parent = gridview.transform;

        inst.transform.rectTransform().anchorMin = new Vector2(0, 1);
        inst.transform.rectTransform().anchorMax = new Vector2(0, 1);
        inst.transform.rectTransform().pivot = new Vector2(1, 1);

        inst.transform.localScale = new Vector3(1f, 1f, 1f);
        inst.transform.localPosition = nPos;

        EveryplayVideoButtonBehavior builder = inst.GetComponent<EveryplayVideoButtonBehavior>();
        // Rows show the author where the user's own list shows the duration.
        builder.InitWithAuthor(video);
        builder.Open(index * 0.1f); // Add delay
    }

    void PerformSearch()
    {
        // Calls made while a request runs are dropped; the toggles and page buttons are disabled
        // during that time.
        if (searchInProgress) return;

        ClearChildren();

        searchInProgress = true;
        EnableToggles(!searchInProgress);

        // With a page size of 10 on page index 1, the offset is 10 and the limit is 11.
        string url = string.Format(searchUrl, StaticRepository.everyplayGameId,
                                    GetSearchFilter(),
                                    StaticRepository.searchResultPageSize * CurrentPageIndex,
                                    StaticRepository.searchResultPageSize + 1);

        Everyplay.MakeRequest("get", url, null, (string data) =>
        {
            // A row past the page size only tells that a next page exists; it is not shown.
            videos = Json.Deserialize(data) as List<System.Object>;
            PopulateButtons();
            searchInProgress = false;
            EnableToggles(!searchInProgress);
        },
        (string error) =>
        {
            // On failure the old rows are already closing and videos keeps the previous result.
            searchInProgress = false;
            ShowSearchError(error);
            EnableToggles(!searchInProgress);
        });
    }

    void ClearChildren()
    {
        var child = gridview.transform.childCount;
        // Walks the children from last to first; the child with the highest index closes last.
        for (int i = (child - 1); i >= 0; i--)
        {
            var it = gridview.transform.GetChild(i).gameObject.GetComponent<EveryplayVideoButtonBehavior>();
            it.Close(i * 0.1f);
        }
    }
    void ShowSearchError(string error)
    {
        if (StaticRepository.friendlyErrors)
            NPBinding.UI.ShowToast(LocalisationService.GetText("MSG_VideosRetrieveFailed"), eToastMessageLength.LONG);
        else
            NPBinding.UI.ShowToast(String.Format("Could not get list of movies. Error: {0}", error), eToastMessageLength.LONG);
    }

    string GetSearchFilter()
    {
        // When no entry is on, or the list is empty, the fixed filter below is used.
        for (int i = 0; i < searchSettings.Length; i++)
            if (searchSettings[i].togle.isOn) return searchSettings[i].searchFilter;
        return "filter=metadata.Prank:BrokenScreen";

    }

    void EnableToggles(bool enable)
    {
        // The filter toggles are locked together with the page buttons so the filter cannot change
        // during a request.
        for (int i = 0; i < searchSettings.Length; i++)
            searchSettings[i].togle.interactable = enable;

        previousPage.interactable = enable && CurrentPageIndex > 0;
        // Next is enabled only when the reply held the extra row past the page size.
        nextPage.interactable = enable && videos != null && videos.Count > StaticRepository.searchResultPageSize;
    }

    public void HelpClick()
    {
        StaticRepository.HelpTabIndex = HelpIndex.EveryplayTop;
        NavigateToScene(Scenes.Help);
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
        SceneManager.LoadScene(NavigationController.PeekSceneName(defaultBackScene));
    }
}
[Serializable]
public class EveryplayTopSettings
{
    /// <summary>
    /// The filter's query string is used when this toggle is on.
    /// </summary>
    public Toggle togle;
    public string searchFilter;
}

/*
 * Screen where the player gets fun points: by watching an ad, by sharing a recorded video, or
 * through four paid options. A one-second timer keeps the watch button disabled, with a countdown
 * message, until the ad interval has passed since the last ad. After that the button is enabled
 * only when the ad reports ready. Pay buttons go to the store when in-app purchases are enabled
 * and otherwise add the reward straight to the balance. Leaving pushes or pops the navigation
 * stack and closes the panel. The scene at the top of the stack loads when the close motion ends.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.UI;
using ES2Types;

public class GetSmileysBehavior : MonoBehaviour, INavigationScreen
{
    public EMOpenCloseMotion panelMotion;
    public Text messageText;

    public Button btnWatchVideo;
    public Button btnPublishVideo;
    public Button btnPay1;
    public Button btnPay3;
    public Button btnPay5;
    public Button btnPay9;

    private readonly String defaultBackScene = Scenes.Settings;

    // Use this for initialization
    void Start()
    {
        // The scene pushes its own name only when it is not already on top. A scene reached
        // through NavigateToScene was pushed before loading, so it is not added twice.
        if (SceneManager.GetActiveScene().name != NavigationController.PeekSceneName())
        {
            NavigationController.Push(SceneManager.GetActiveScene().name);
        }

        panelMotion.onCloseEnd.AddListener(OnCloseEnd);
    }

    void Awake()
    {
        // The first run comes after 0.1 seconds, then one run per second, so the countdown text
        // ticks down once a second.
        InvokeRepeating("RefreshCommercialCounter", 0.1f, 1f);
        InitButtons();
    }

    private void RefreshCommercialCounter()
    {
        double timeDifferenceSinceLastEvent = new TimeSpan(DateTime.Now.Ticks - StaticRepository.CommercialPlayedTime.Ticks).TotalSeconds;

        bool isAdvisible = timeDifferenceSinceLastEvent > StaticRepository.commercialFrequencyInSec;
        
        if (isAdvisible)
        {
            btnWatchVideo.interactable = SimpleAddBehavior.Instance.IsReady;
            messageText.gameObject.SetActive(false);
        }
        else
        {
            messageText.gameObject.SetActive(true);
            // Example: with a frequency of 300 and 120.4 seconds elapsed, the message shows 179.
            // The int cast drops the fraction of 179.6.
            messageText.text = string.Format(LocalisationService.GetText("Ad_Available_In_Sec"), (int)(StaticRepository.commercialFrequencyInSec - timeDifferenceSinceLastEvent));            
            btnWatchVideo.interactable = false;
        }
    }
    private void InitButtons()
    {
        // Sharing needs recording support and an age above the limit. Test mode drops the
        // recording requirement and keeps the age rule.
        var isAdmissible = (StaticRepository.RecordingIsSupported == true && StaticRepository.UserAge > StaticRepository.defaultAgeLimit);
        if (StaticRepository.testMode) isAdmissible = (StaticRepository.UserAge > StaticRepository.defaultAgeLimit);
        // A recording must also exist, and no video may have been uploaded on today's calendar
        // date, so sharing is offered at most once per day.
        btnPublishVideo.interactable = (isAdmissible && StaticRepository.EveryplayRecordExists && StaticRepository.LastVideoUploadedTime.Date != DateTime.Now.Date);
        btnPay1.interactable = false;
        btnPay3.interactable = false;
        btnPay5.interactable = false;
        btnPay9.interactable = false;
    }
    #region Functions
    public void HelpClick()
    {
        StaticRepository.HelpTabIndex = HelpIndex.GetSmiles;
        NavigateToScene(Scenes.Help);
    }
    public void WatchVideo()
    {
        // The interval is checked again on click. The played time is stored before the ad shows,
        // which restarts the countdown shown by RefreshCommercialCounter.
        if (StaticRepository.commercialFrequencyInSec <  new TimeSpan(DateTime.Now.Ticks - StaticRepository.CommercialPlayedTime.Ticks).TotalSeconds) {
            StaticRepository.CommercialPlayedTime = DateTime.Now;
            SimpleAddBehavior.Instance.ShowAdd();
        }
    }
    public void PublishVideo()
    {
        Everyplay.ShowSharingModal();
    }
    public void Pay1()
    {
        if (StaticRepository.enabledIAP)
        {
            CameraIAP.Instance.BuyProduct("com.jalvaza.cameraprankcollection.pay1");
        }
        else
        {
            // Without in-app purchases, the reward is credited directly and no payment takes
            // place.
            StaticRepository.FunPoints += StaticRepository.rewardPay1;
        }
    }
    public void Pay3()
    {
        if (StaticRepository.enabledIAP)
        {
            CameraIAP.Instance.BuyProduct("com.jalvaza.cameraprankcollection.pay3");
        }
        else
        {
            StaticRepository.FunPoints += StaticRepository.rewardPay3;
        }
    }
    public void Pay5()
    {
        if (StaticRepository.enabledIAP)
        {
            CameraIAP.Instance.BuyProduct("com.jalvaza.cameraprankcollection.pay5");
        }
        else
        {
            StaticRepository.FunPoints += StaticRepository.rewardPay5;
        }
    }
    public void Pay9()
    {
        if (StaticRepository.enabledIAP)
        {
            CameraIAP.Instance.BuyProduct("com.jalvaza.cameraprankcollection.pay9");
        }
        else
        {
            StaticRepository.FunPoints += StaticRepository.rewardPay9;
        }
    }
    #endregion

    #region Life cylce

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            this.CloseScene();
        }
    }

    public void NavigateToScene(string sceneName)
    {
        NavigationController.Push(sceneName);
        panelMotion.Close();
    }

    public void CloseScene()
    {
        // Settings is passed as the fallback scene name for the pop.
        NavigationController.PopSceneName(defaultBackScene);
        panelMotion.Close();
    }

    private void OnCloseEnd(string arg)
    {
        // The target is whatever NavigateToScene or CloseScene left on top of the stack. Loading
        // happens only here, so the panel finishes its close animation first.
        string goToScene = NavigationController.PeekSceneName(defaultBackScene);
        Messenger.Clear();
        SceneManager.LoadScene(goToScene);
    }

    void OnDestroy()
    {
        Messenger.Clear();
    }

    #endregion
}

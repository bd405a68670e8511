/*
 * Shows a rewarded Unity Ads video. Start initializes the ad service when it is supported and not
 * yet initialized. ShowAdd checks every half second until an ad is ready, then shows the rewarded
 * zone, and a finished view adds StaticRepository.rewardWatchVideo to FunPoints.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class SimpleAddBehavior : MonoSingleton<SimpleAddBehavior> {

	public int addWatchReward = 1;

	// Use this for initialization
	void Start () {
		if (Advertisement.isSupported && !Advertisement.isInitialized) {
			Advertisement.Initialize(StaticRepository.applicationId, StaticRepository.testMode);
		}
	
	}

	public bool IsReady{
		get{ 
			return Advertisement.IsReady();
		}
	}
	
	public void ShowAdd(){
		StartCoroutine(ShowAddWhenReady());
	}

	IEnumerator ShowAddWhenReady() {    
		while (!Advertisement.isInitialized || !Advertisement.IsReady()) {
			yield return new WaitForSeconds(0.5f);
		}

		ShowOptions options = new ShowOptions ();
		options.resultCallback = AddCallBack;

		if (Advertisement.IsReady ()) {
			Advertisement.Show (StaticRepository.rewardedVideoZone, options);
		}
	}

	private void AddCallBack(ShowResult result){
		switch (result) {
		case ShowResult.Finished:
			// The balance goes through NullIfNegativeFunBalance before the reward is added;
			// skipped and failed views give nothing.
			StaticRepository.NullIfNegativeFunBalance ();
			StaticRepository.FunPoints += StaticRepository.rewardWatchVideo;
			break;
		case ShowResult.Skipped:
			break;
		}
	}
}

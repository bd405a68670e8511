/*
 * One prank in a selection list. InitButton shows the selected, locked and price markers from
 * PrankSettings and StaticRepository.SelectedPrank, and every button runs it again whenever the
 * InitPrankButton message is broadcast. A click selects a purchased prank, asks for confirmation
 * when FunPoints cover prankPrice, or otherwise shows a not-enough-points dialog. Confirming
 * deducts the points, marks the prank purchased and selected, and broadcasts a save message.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;
using VoxelBusters.NativePlugins.UI;

[Serializable]
public class PrankSettings {
	public string name;
	public bool puchased;
	public string metaData;
}

public class SelectPrankButtonBehavior : MonoBehaviour {
	
	public string hintText;
	public Image prankBakgroundImg;
	public GameObject extendedProperties;
	public Sprite backgroundImage;
	public GameObject imageSelect;
	public GameObject imageLocked;
	public GameObject price;
	public int prankPrice;
	public PrankSettings PrankSettings;

	string confirmPurchase;
	string declinePurchase;
	string[] m_buttons;
	string m_button;
	// Use this for initialization
	void Start () {
		InitVar ();
		Messenger.AddListener ("InitPrankButton", InitButton);

	}

	void InitVar(){
		confirmPurchase = LocalisationService.GetText ("MSG_Yes");
		declinePurchase = LocalisationService.GetText ("MSG_NoThanks");
		m_button = LocalisationService.GetText ("MSG_IWillTryLatter");
		// Button labels are localised once in Start. PurchasePrankConfirm compares the pressed
		// label against confirmPurchase, so both values must come from this same lookup.
		m_buttons = new string[]{declinePurchase, confirmPurchase};

	}

	public void SetSettings(PrankSettings settings){
		this.PrankSettings = settings;
		InitButton ();	
	}

	public PrankSettings GetSettings(){
		return this.PrankSettings;
	}

	public void InitButton(){
		var selected = this.PrankSettings.name == StaticRepository.SelectedPrank; 
		imageSelect.SetActive (selected);

		if (imageLocked != null) {
			imageLocked.SetActive (!this.PrankSettings.puchased);
		}
		if (price != null) {
			price.SetActive (!this.PrankSettings.puchased);
		}

		// Only the selected button swaps the shared background and shows its hint.
		if (selected) {
			SetBackgroud ();
			MonoSingleton<SelectPrankBehavior>.Instance.ShowHint (LocalisationService.GetText (hintText));
		}

		EnableExtendedProperties (selected);
	}

	public void OnClickPrank(){
		if (this.PrankSettings.puchased) {
			SelectPrank ();
		} else {
			// An equal balance is enough: a price of 50 with 50 points goes on to the purchase
			// dialog.
			if (prankPrice <= StaticRepository.FunPoints) {
				PurchasePrank ();
			} else {
				NotSufficientFunPoints ();
			}
		} 
	}

	public void SelectPrank(){
		StaticRepository.SelectedPrank = this.PrankSettings.name;
		MonoSingleton<SelectPrankBehavior>.Instance.ShowHint (LocalisationService.GetText (hintText));
		// Every listening button refreshes, so the previously selected one clears its marker.
		Messenger.Broadcast ("InitPrankButton");

	}

	public void PurchasePrank(){
		var msgFormat = LocalisationService.GetText ("MSG_ConfirmPurchasePrank");
		var message = String.Format (msgFormat, this.PrankSettings.name, prankPrice);
		var title = LocalisationService.GetText ("MSG_ConfirmPurchasePrankTitle");
		NPBinding.UI.ShowAlertDialogWithMultipleButtons (title, message, m_buttons, PurchasePrankConfirm);
	}

	public void PurchasePrankConfirm(string _buttonPressed){
		// Any other label, including the decline button, leaves points and settings untouched.
		if (_buttonPressed != confirmPurchase) {
			return;
		}
		// Points drop by prankPrice, e.g. from 80 to 30 for a price of 50, before the save and
		// refresh messages go out.
		StaticRepository.FunPoints -= prankPrice;
		this.PrankSettings.puchased = true;
		StaticRepository.SelectedPrank = this.PrankSettings.name;
		Messenger.Broadcast (Messeages.SavePrankSettings);
		Messenger.Broadcast ("InitPrankButton");
		MonoSingleton<SelectPrankBehavior>.Instance.ShowHint (LocalisationService.GetText (hintText));
		StaticRepository.FunpointChargedTime = DateTime.Now;

	}

	void NotSufficientFunPoints(){
		Messenger.Broadcast (Messeages.ShowFunpointsDialog);
		var message = LocalisationService.GetText ("MSG_NoPointsToPurchasePrank");
		var title = LocalisationService.GetText ("MSG_PrankPurchaseFail");
		NPBinding.UI.ShowAlertDialogWithSingleButton (title, message, m_button, null);
	}

	void SetBackgroud(){
		MonoSingleton<SelectPrankBehavior>.Instance.CloseBackground ();
		// SetBackgroudContinue runs 0.6 s after CloseBackground, then resizes the new sprite and
		// calls OpenBackground.
		Invoke ("SetBackgroudContinue", 0.6f);
	}

	void SetBackgroudContinue(){
		prankBakgroundImg.sprite = backgroundImage;
		var autoresize = prankBakgroundImg.gameObject.GetComponent<ResizeToFitScreenBehavior> ();
		// ResizeImage is called with crop false, so the new sprite fits inside the screen and
		// keeps its aspect ratio; the background object needs a ResizeToFitScreenBehavior.
		autoresize.ResizeImage ();
		MonoSingleton<SelectPrankBehavior>.Instance.OpenBackground ();
	}

	void EnableExtendedProperties(bool enabled){
		if (extendedProperties != null) {
			extendedProperties.SetActive (enabled);
		}
	}

	void OnDestroy(){
		Messenger.RemoveListener ("InitPrankButton");
	}
}

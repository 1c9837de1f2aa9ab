/*
 * Loads a Google Mobile Ads interstitial and hands control back to the GameManager when the ad
 * closes, cannot be shown, or sends the user out of the app. Start skips loading when Hom is true
 * or the "rmvd" pref equals 1, and waits four seconds when the "From" pref equals 1.
 * ShowInterstitial shows a loaded ad and otherwise advances the game unless rdy is set. Setting
 * endls suppresses every GameManager call.
 */
using UnityEngine;
using UnityEngine.UI;
using GoogleMobileAds.Api;

public class AdMngr : MonoBehaviour {
	private InterstitialAd interstitial;

	public bool Hom;
	public int raInt;
	public int en;
	public GameManager gm;

	public bool endls;

	bool rdy;

	// Use this for initialization
	void Start () {

	if (Hom == true) {

		return;


	}





		raInt = PlayerPrefs.GetInt ("rmvd");
		if (raInt == 1) {


			return;


		}
		if (PlayerPrefs.GetInt ("From") == 1) {


			// Invoke finds LoadingAds by its name string, so renaming that method silently stops
			// the delayed load.
			Invoke ("LoadingAds", 4f);



		} else {


			LoadingAds ();





		}






	}

	void LoadingAds(){
		string appId = "YOUR_ADMOB_APP_ID";
		MobileAds.Initialize(appId);
		this.RequestInterstitial();

	}

	AdRequest CreateAdRequest() {
		return new AdRequest.Builder().Build();
	}
	private void RequestInterstitial() {
		string adUnitId = "YOUR_ADMOB_INTERSTITIAL_UNIT_ID";
		// Clean up interstitial ad before creating a new one.
		if (this.interstitial != null) {
			// Releases the previous ad before the field is overwritten by a new one.
			this.interstitial.Destroy();
		}

		// Create an interstitial.
		this.interstitial = new InterstitialAd(adUnitId);

		// Register for ad events.
		this.interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
		this.interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
		this.interstitial.OnAdOpening += this.HandleInterstitialOpened;
		this.interstitial.OnAdClosed += this.HandleInterstitialClosed;
		this.interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

		// Load an interstitial ad.
		this.interstitial.LoadAd(this.CreateAdRequest());
	}

	void OnDestroy(){
		if (this.interstitial != null) {
			this.interstitial.Destroy();
		}
	}

	public void ShowInterstitial(){

		if (this.interstitial.IsLoaded()) {
			this.interstitial.Show();
		} else {


			// With no ad loaded, the game moves on at once instead of waiting for a close event;
			// when rdy is true nothing happens.
			if (rdy == false) {


				raInt = 1;




				if (endls == false) {


					gm.ProceedNext ();


				}

			}


		}


	}


	public void Noads(){



		raInt = 1;
	}

	public void HandleInterstitialLoaded(object sender, System.EventArgs args) {
		print("HandleInterstitialLoaded event received");
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args) {
		print("HandleInterstitialFailedToLoad event received with message: " + args.Message);

	}

	public void HandleInterstitialOpened(object sender, System.EventArgs args) {
		print("HandleInterstitialOpened event received");
	}

	public void HandleInterstitialClosed(object sender, System.EventArgs args) {
		print("HandleInterstitialClosed event received");

		// rdy picks the outcome of a closed ad: when true it is cleared and ExtraPwr(en) runs,
		// otherwise the game proceeds.
		if (rdy == true) {


			rdy = false;

			raInt = 1;


			if (endls == false) {


				gm.ExtraPwr (en);





			}


		} else {


			raInt = 1;


			if (endls == false) {


				gm.ProceedNext ();


			}



		}





	}

	public void HandleInterstitialLeftApplication(object sender, System.EventArgs args) {


		raInt = 1;

		if (endls == false) {

		
			gm.ProceedNext ();


		}
		
		print("HandleInterstitialLeftApplication event received");
	}

}

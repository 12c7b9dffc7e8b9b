using System;
using UnityEngine;
using GoogleMobileAds.Api;

public class AdMobManager : MonoBehaviour, IListener
{
  private const string android_interstitial_id = "YOUR_ANDROID_INTERSTITIAL_ID";

  private InterstitialAd interstitial;

	// Use this for initialization
	void Start () {
    RequestInterstitial();
    GameManager.Instance.AddListener(EVENT_TYPE.SHOW_ADMOB, this);
  }

  void RequestInterstitial() {
    // An interstitial is shown only once, so a new one is loaded after each close.
    interstitial = new InterstitialAd(android_interstitial_id);
    interstitial.OnAdClosed += HandleOnAdClosed;
    interstitial.LoadAd(new AdRequest.Builder().Build());
  }

  void HandleOnAdClosed(object sender, EventArgs args) {
    RequestInterstitial();
  }

  public void ShowInterstitial() {
    // After the no-ads purchase no interstitial is shown.
    if(GameManager.Instance.isNoAdsActive)
      return;

    if(interstitial.IsLoaded()) {
      interstitial.Show();
    }
  }

  public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) {
    switch(Event_Type) {
      case EVENT_TYPE.SHOW_ADMOB:
        ShowInterstitial();
        break;
    }
  }
}

/*
 * Connects the event bus to Unity Ads: a SHOW_REWARD_AD broadcast shows the rewarded placement,
 * and the outcome is posted back as REWARD_AD_FINISHED, REWARD_AD_SKIPPED or REWARD_AD_FAILED with
 * this component as sender. Start initializes the SDK before registering, so the listener exists
 * only after initialization was called.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour, IListener
{
  private const string android_game_id = "YOUR_ANDROID_GAME_ID";
  private const string ios_game_id = "YOUR_IOS_GAME_ID";
  private const string rewarded_video_id = "rewardedVideo";

	// Use this for initialization
	void Start () {
    Initialize();
    GameManager.Instance.AddListener(EVENT_TYPE.SHOW_REWARD_AD, this);
  }
  
  void Initialize() {
    Advertisement.Initialize(android_game_id);
  }

  public void ShowRewardedAd() {
    if(Advertisement.IsReady(rewarded_video_id)) {
      ShowOptions options = new ShowOptions {resultCallback = HandleShowResult};
      Advertisement.Show(rewarded_video_id, options);
    }
    else {
      // A placement that is not ready is posted as a failure at once, so listeners see it like a
      // failed show.
      RewardFailed();
    }
  }

  /// <summary>
  /// Set as the ShowOptions result callback; any result other than these three posts nothing.
  /// </summary>
  void HandleShowResult(ShowResult result) {
    switch(result) {
      case ShowResult.Finished:
        RewardFinished();
        break;
      
      case ShowResult.Skipped:
        RewardSkipped();
        break;

      case ShowResult.Failed:
        RewardFailed();
        break;
    }
  }

  public void RewardFinished() {
    GameManager.Instance.PostNotification(EVENT_TYPE.REWARD_AD_FINISHED, this);
  }

  public void RewardSkipped() {
    GameManager.Instance.PostNotification(EVENT_TYPE.REWARD_AD_SKIPPED, this);
  }

  public void RewardFailed() {
    GameManager.Instance.PostNotification(EVENT_TYPE.REWARD_AD_FAILED, this);
  }

  public void OnEvent(EVENT_TYPE Event_Type, Component Sender, object Param = null) {
    switch(Event_Type) {
      case EVENT_TYPE.SHOW_REWARD_AD:
        ShowRewardedAd();
        break;
    }
  }
}

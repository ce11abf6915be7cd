/*
 * Adapts the SuperAwesome SDK to the game's ad controller interface for interstitial and rewarded
 * video ads, each tied to a fixed placement id. StartSdk must run first: it caches the game's
 * AdsController, which the callback later uses, and sets both ad types to landscape with the back
 * button disabled. Loading and showing go straight to the SDK's static calls. AdListener turns SDK
 * events into AdsController calls, telling the two placements apart by their ids. Banner methods
 * do nothing.
 */
using SuperAwesome;
using UnityEngine;

public class SuperAwesomeController : IAdsSdkController
{
  private AdsController adsController;
  private Log logger = Log.GetLogger("SuperAwesomeController", Color.cyan);

  static int SuperAwesomeApp
  {
    get { return 0; }
  }

  static int SuperAwesomeInterstitalPlacement
  {
    get { return 0; }
  }

  static int SuperAwesomeVideoPlacement
  {
    get { return 34477; }
  }

  public void StartSdk()
  {
    // Start Ad SDK with Events
    logger.D("Starting SuperAwesome!");
    adsController = GameController.Instance.AdsController;

    SAInterstitialAd.setOrientationLandscape();
    SAInterstitialAd.disableBackButton();

    SAVideoAd.setOrientationLandscape();
    SAVideoAd.disableBackButton();
  }

  /// <summary>
  /// Loads only the interstitial; rewarded video is loaded separately by FetchRewardedVideo.
  /// </summary>
  public void Fetch()
  {
    SAInterstitialAd.load(SuperAwesomeInterstitalPlacement);
  }

  /// <summary>
  /// Registers AdListener as the callback on both ad types.
  /// </summary>
  public void AddListeners()
  {
    SAInterstitialAd.setCallback(AdListener);
    SAVideoAd.setCallback(AdListener);
  }

  public void TestMediationNetworks()
  {
    SAInterstitialAd.enableTestMode();
    SAVideoAd.enableTestMode();
  }

  /** Interstitial **/

  public bool IsInterstitialAvailable()
  {
    return SAInterstitialAd.hasAdAvailable(SuperAwesomeInterstitalPlacement);
  }

  /// <summary>
  /// Does nothing when no ad is loaded for the placement.
  /// </summary>
  public void ShowInterstitial()
  {
    if (SAInterstitialAd.hasAdAvailable(SuperAwesomeInterstitalPlacement))
    {
      SAInterstitialAd.play(SuperAwesomeInterstitalPlacement);
    }
  }

  /** Banner **/

  public void ShowBanner()
  {
  }

  public void HideBanner()
  {
  }

  public void DestroyBanner()
  {
  }

  /** Video **/

  public void FetchRewardedVideo()
  {
    SAVideoAd.load(SuperAwesomeVideoPlacement);
  }

  public bool IsRewardedVideoAvailable()
  {
    return SAVideoAd.hasAdAvailable(SuperAwesomeVideoPlacement);
  }

  public void ShowRewardedVideo()
  {
    if (SAVideoAd.hasAdAvailable(SuperAwesomeVideoPlacement))
    {
      SAVideoAd.play(SuperAwesomeVideoPlacement);
    }
  }

  /// <summary>
  /// Events are routed by comparing placementId with the two placement ids. Load success and
  /// failure are reported only for the video placement, and adFailedToShow is always reported as a
  /// rewarded video failure.
  /// </summary>
  void AdListener(int placementId, SAEvent evt)
  {
    logger.D(string.Format("response placementId: {0}", placementId));
    logger.D(string.Format("response evt: {0}", evt));

    switch (evt)
    {
      case SAEvent.adLoaded:
        logger.D("ad loaded!");

        if (placementId == SuperAwesomeVideoPlacement)
          adsController.RewardedVideoAvailable();
        break;
      case SAEvent.adEmpty:
        logger.D("ad empty!");
        break;
      case SAEvent.adFailedToLoad:
        logger.D("ad empty!");
        if (placementId == SuperAwesomeVideoPlacement)
          adsController.RewardedVideoFailed();
        break;
      // Any placement other than the interstitial one counts as the rewarded video here.
      case SAEvent.adShown:
        if (placementId == SuperAwesomeInterstitalPlacement)
          adsController.InterstitialDisplayed();
        else
          adsController.RewardedVideoDisplayed();
        break;
      case SAEvent.adFailedToShow:
        adsController.RewardedVideoFailed();
        break;
      case SAEvent.adClicked:
        break;
      case SAEvent.adEnded:
        if (placementId == SuperAwesomeVideoPlacement)
          adsController.RewardedVideoCompleted();
        break;
      // Closing a non-interstitial placement reports the rewarded video as incomplete. On a
      // finished video, adEnded has already reported it as completed.
      case SAEvent.adClosed:
        if (placementId == SuperAwesomeInterstitalPlacement)
          adsController.InterstitialClosed();
        else
          adsController.RewardedVideoIncomplete();
        break;
    }
  }
}

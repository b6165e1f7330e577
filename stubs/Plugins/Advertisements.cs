// Stand-in for the advertising plug-in (ads are not rebuilt): no ad is ever available, an
// interstitial closes at once and a rewarded video always reports that it was not watched.
#nullable disable
using UnityEngine;
using UnityEngine.Events;

public enum BannerPosition { TOP, BOTTOM }
public enum BannerType { Banner, SmartBanner }

public class Advertisements
{
    public static Advertisements Instance { get; } = new Advertisements();

    public void Initialize() => Debug.Log("Advertisements: stand-in, no ads");
    public bool IsBannerAvailable() => false;
    public void ShowBanner(BannerPosition position, BannerType type) { }
    public bool IsInterstitialAvailable() => false;
    public bool IsRewardVideoAvailable() => false;
    public void ShowInterstitial(UnityAction done) => done?.Invoke();
    public void ShowRewardedVideo(UnityAction<bool> completed) => completed?.Invoke(false);
}

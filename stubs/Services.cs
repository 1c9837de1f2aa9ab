// Stand-ins for the hosted services the game calls: the ad service (GoogleMobileAds.Api), the
// sign-in service (GooglePlayGames) and the Android wrapper types (Com.Google.Android.Gms.Common.Api,
// declared only). An interstitial loads at once, and Show opens and closes it at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { Engine.Print("ads: initialised"); }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message;
    }

    public class InterstitialAd
    {
        bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd(AdRequest request) { loaded = true; Engine.Print("ads: interstitial loaded"); OnAdLoaded?.Invoke(this, EventArgs.Empty); }
        public bool IsLoaded() { return loaded; }

        public void Show()
        {
            Engine.Print("ads: interstitial shown");
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            loaded = false;
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() { loaded = false; }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Activate() { return new PlayGamesPlatform(); }
    }
}

namespace Com.Google.Android.Gms.Common.Api
{
    public interface PendingResult<R> where R : Result { }
    public interface GoogleApiClient { }
    public class Status { }
}

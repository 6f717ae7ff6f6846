// Stand-in for the ad SDK: no ad network can be had here. Each call prints a line and is kept in
// SDKControl.calls; the static settings are set only by tests.
using System;
using System.Collections.Generic;
using SDK.AdaptersSDK;
using UnityEngine;

namespace SDK.AdaptersSDK
{
    public class AdListenerEventAgr : EventArgs { }
}

namespace SDK.Api
{
    public class SDKControl
    {
        public static bool fill, neverFinish;
        public static readonly List<string> calls = new List<string>();
        public event EventHandler onFinish;

        internal static void Say(string call)
        {
            calls.Add(call);
            Debug.Log("ad sdk: " + call);
        }

        // Finishes on the next frame, so a handler added after this call is raised.
        public void startSDK()
        {
            Say("startSDK");
            if (!neverFinish) Engine.Later(() => onFinish?.Invoke(this, EventArgs.Empty));
        }

        public void RateGame() => Say("RateGame");
        public bool isExitAdsLoad() => fill;
        public void showExitAds() => Say("showExitAds");
        public void showTest(string text) => Say("showTest " + text);
    }

    public class RewaredAdControl
    {
        public static string info = "";
        public string getRewardedAdsInfo() => info;
    }

    public class InterstitialAdControl
    {
        public event EventHandler<AdListenerEventAgr> AdLoaded, AdError;
        public void setAdListener() => SDKControl.Say("setAdListener");
        public void showAds(string placement) => SDKControl.Say("showAds " + placement);
        public void loadAndShowAds(string placement) => SDKControl.Say("loadAndShowAds " + placement);

        public void loadAds(string placement)
        {
            SDKControl.Say("loadAds " + placement);
            Engine.Later(() => (SDKControl.fill ? AdLoaded : AdError)?.Invoke(this, new AdListenerEventAgr()));
        }
    }

    public class BannerAdControl
    {
        public static bool showing;
        public void showBanner(int position) { showing = true; SDKControl.Say("showBanner " + position); }
        public void hideBanner() { showing = false; SDKControl.Say("hideBanner"); }
    }
}
